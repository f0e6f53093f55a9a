using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.Visualisation.CommonShell;
using System.Collections.Generic;
using System.ComponentModel;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// Serializable version of <see cref="HysysForm" />
    /// </summary>
    public class HysysFormScreenState : ScreenState
    {
        /// <summary>
        /// Gets a <see cref="CxvParameterCollection" /> object containing a collection of Parameters
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CxvParameterCollection Parameters { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HysysFormScreenState"/> class
        /// </summary>
        public HysysFormScreenState()
        {
            Parameters = new CxvParameterCollection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HysysFormScreenState"/> class
        /// from a sequence of parameters
        /// </summary>
        /// <param name="parameters">parameters of the form to be created</param>
        public HysysFormScreenState(IEnumerable<CxvParameter> parameters)
        {
            // Parameters is always created, even when no sequence is given, so callers and
            // serialization never meet a null collection.
            Parameters = new CxvParameterCollection();
            // A null sequence is taken as no parameters and leaves the collection empty instead of
            // throwing.
            if (parameters != null)
            {
                foreach (CxvParameter parameter in parameters)
                {
                    // Parameters are added one at a time in the order given, so duplicates are
                    // kept as they appear.
                    Parameters.Add(parameter);
                }
            }
        }
    }
}
