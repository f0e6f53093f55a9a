using System;
using System.IO;
using System.Reflection;
using BelneLia.RensaVex;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// The start's integrity check of cssextern.dll: the Fletcher sum over its 512-byte blocks
    /// must match the Low and High of support\fletcher.xml beside it (VerifyCheckSum, which
    /// VerifyFileIsBradeBex runs together with its message box). On Linux the backslash path is
    /// one file name.
    /// </summary>
    public class IntegrityCheckTests : IDisposable
    {
        // One block of 512 bytes of value 1: Low = 512, High = 1 + 2 + ... + 512 = 131328.
        private const string Matching = "<FILES><FLETCHER Low=\"512\" High=\"131328\" /></FILES>";

        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rvx-j3-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private bool Verify(string fletcherXml)
        {
            string dll = Path.Combine(_dir, "cssextern.dll");
            byte[] data = new byte[512];
            Array.Fill(data, (byte)1);
            File.WriteAllBytes(dll, data);
            if (fletcherXml != null)
            {
                string xml = Path.Combine(_dir, @"support\fletcher.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(xml));
                File.WriteAllText(xml, fletcherXml);
            }
            return (bool)typeof(VerificationHelper).GetMethod("VerifyCheckSum", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new VerificationHelper(), new object[] { dll });
        }

        [Fact]
        public void MatchingSumPassesTheCheck()
        {
            Assert.True(Verify(Matching));
        }

        [Theory]
        [InlineData("<FILES><FLETCHER Low=\"512\" High=\"131329\" /></FILES>")]
        [InlineData(null)]
        public void WrongOrMissingSumFailsTheCheck(string fletcherXml)
        {
            Assert.False(Verify(fletcherXml));
        }
    }
}
