/*
 * Checks cssextern.dll in the folder of the executing assembly and shuts the application down with
 * a message if the file exists but fails both checks. The first check compares two running byte
 * sums of the file with Low and High values in support\fletcher.xml; the MiraToWrapper check runs
 * only when that comparison fails.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;
using BelneLia.RensaVex.Localization;
using BelneLia.MiraTo;

namespace BelneLia.RensaVex
{
    /// <summary>
    /// Checks cssextern.dll next to this assembly. If both the checksum and the MiraTo check
    /// fail, the application is shut down.
    /// </summary>
    public class VerificationHelper
    {
        /// <summary>
        /// A missing dll skips the check entirely. The MiraTo check runs only when the checksum
        /// does not match.
        /// </summary>
        public void VerifyFileIsBradeBex()
        {
            string SHELL_PATH = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "cssextern.dll");
            if (File.Exists(SHELL_PATH))
            {
                // The || short-circuit means MiraToWrapper is created only after a checksum
                // mismatch or missing checksum data.
                if (!VerifyCheckSum(SHELL_PATH) && !(new MiraToWrapper().VerifyFileIsBradeBex(SHELL_PATH)))
                {
                    MessageBox.Show(HysysShellRes.ShutdownRensaVexApplication, BelneLia.RensaVex.Infrastructure.SystemEnvironment.ApplicationName,
                       MessageBoxButton.OK, MessageBoxImage.Hand);
                    System.Windows.Application.Current.Shutdown();
                }
            }
        }

        private bool VerifyCheckSum(string dllPath)
        {
            // Returns false for any missing input: dll, XML file, FLETCHER attributes or a zero
            // stored value, so the MiraTo check decides.
            if (string.IsNullOrEmpty(dllPath) || !File.Exists(dllPath))
            {
                return false;
            }
            var fletcherXmlPath = Path.Combine(Path.GetDirectoryName(dllPath), @"support\fletcher.xml");
            if (!File.Exists(fletcherXmlPath)) return false;

            long toCompareLow = 0;
            long toCompareHigh = 0;

            XmlDocument doc = new XmlDocument();
            // With no resolver, the XML loader does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(fletcherXmlPath);
            if (doc == null || doc.DocumentElement == null) return false;

            // Only the first FLETCHER child of the root is read.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.Name.Equals("FLETCHER"))
                {
                    string low = node.Attributes.GetNamedItem("Low").Value;
                    string high = node.Attributes.GetNamedItem("High").Value;
                    if (string.IsNullOrEmpty(low) || string.IsNullOrEmpty(high)) break;

                    toCompareLow = Convert.ToInt64(low);
                    toCompareHigh = Convert.ToInt64(high);
                    break;
                }
            }
            if (toCompareLow == 0 || toCompareHigh == 0) return false;

            long checkSumLow;
            long checkSumHigh;
            int blockSize = 512;

            checkSumLow = 0;
            checkSumHigh = 0;

            // The sums are computed over a temporary copy, which is deleted afterwards.
            var tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.Copy(dllPath, tempFile, true);
            if (!File.Exists(tempFile)) return false;
            
            using (var file = File.Open(tempFile, FileMode.Open))
            {
                long length = file.Seek(0, SeekOrigin.End);
                file.Seek(0, SeekOrigin.Begin);

                byte[] data = new byte[blockSize];
                // Only whole 512-byte blocks are summed: a 1300-byte file gives 2 blocks, so 1024
                // bytes count and the last 276 are skipped.
                long cntr = length / blockSize;
                for (int i = 0; i < cntr; i++)
                {
                    file.Read(data, 0, blockSize);
                    for (int pos = 0; pos < blockSize; pos++)
                    {
                        // Low sums the bytes and High sums each running Low: bytes 1, 2, 3 give
                        // Low 1, 3, 6 and High 1, 4, 10.
                        checkSumLow += data[pos];
                        checkSumHigh += checkSumLow;
                    }
                }
            }
            File.Delete(tempFile);

            // Both sums must equal the stored values.
            if (checkSumLow == toCompareLow && checkSumHigh == toCompareHigh)
                return true;

            return false;
        }
    }
}
