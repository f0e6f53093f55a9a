// Stand-in for the MiraTo file verification (BelneLia.MiraTo): a licence-grade signature check, so it answers not verified.
namespace BelneLia.MiraTo
{
    public partial class MiraToWrapper
    {
        /// <summary>The signature check belongs to the protected library; the stand-in verifies nothing and answers false.</summary>
        public bool VerifyFileIsBradeBex(string filePath)
        {
            return false;
        }
    }
}
