/*
 * Maps a file name or extension to a HysDocFileType and returns the enum cast from -1 when nothing
 * matches. DocTypeFromFileName pulls the extension with Path.GetExtension and passes it to
 * DocTypeFromFileExt, which does the case-insensitive lookup. The two methods share no state.
 */
using System;
using System.IO;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    public static class HysHelperDocumentType
    {
        public static BelneLia.RensaVex.Infrastructure.HysDocFileType DocTypeFromFileName(string strFileName)
        {
            // Starts at -1, so a null or empty name, or a name with no extension, returns this
            // value unchanged.
            BelneLia.RensaVex.Infrastructure.HysDocFileType HysDocFileType = unchecked((BelneLia.RensaVex.Infrastructure.HysDocFileType)(-1));
            if (String.IsNullOrEmpty(strFileName) == false)
            {
                // Path.GetExtension keeps the leading dot and takes only the last segment, so
                // "a.hsc.bak" yields ".bak" and maps to -1.
                string strFileExtentsion = Path.GetExtension(strFileName);
                if (String.IsNullOrEmpty(strFileExtentsion) == false)
                {
                    HysDocFileType = HysHelperDocumentType.DocTypeFromFileExt(strFileExtentsion);
                }
            }
            return HysDocFileType;
        }
        public static BelneLia.RensaVex.Infrastructure.HysDocFileType DocTypeFromFileExt(string strFileExt)
        {
            // This is the result for null, empty or unrecognised extensions, so callers should
            // check for the -1 value.
            BelneLia.RensaVex.Infrastructure.HysDocFileType HysDocFileType = unchecked((BelneLia.RensaVex.Infrastructure.HysDocFileType)(-1));
            if (String.IsNullOrEmpty(strFileExt) == false)
            {
                // Lowercasing makes the match case-insensitive: "Plant.HSC" gives ".HSC", then
                // ".hsc", then SimulationCase. The argument must include the dot, because "hsc"
                // matches no case.
                switch (strFileExt.ToLowerInvariant())
                {
                    case ".hsc":
                    // XML files are treated as simulation cases, the same as ".hsc".
                    case ".xml":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.SimulationCase;
                        break;
                    case ".tpl":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.Template;
                        break;
                    case ".col":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.Column;
                        break;
                    case ".cat":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.Catalogue;
                        break;
                    case ".hcr":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.Reactor;
                        break;
                    case ".fcc":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.FCC;
                        break;
                    case ".ped":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.Pedigree;
                        break;
                    case ".hfl":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.PackagedFlowsheet;
                        break;
                    // Each case is an exact string match, so ".hscz" never falls into the ".hsc"
                    // case above.
                    case ".hscz":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.ArchivedSimCase;
                        break;
                    case ".dyn":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.DynamicsSimcase;
                        break;
                    case ".sru":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.SRU;
                        break;
                    // There is no default branch, so any extension not listed leaves the result at
                    // -1.
                    case ".rhp":
                        HysDocFileType = BelneLia.RensaVex.Infrastructure.HysDocFileType.ModelPalette;
                        break;
                }
            }
            return HysDocFileType;
        }
    }
}
