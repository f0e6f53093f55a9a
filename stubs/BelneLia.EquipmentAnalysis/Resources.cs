// Stand-in for the PSV forms' texts (BelneLia.EquipmentAnalysis.PSVControlResources): the texts live in the product's resources, which are not part of this build, so each reads its own resource name.
namespace BelneLia.EquipmentAnalysis.PSVControlResources
{
    public static partial class FormResource
    {
        public static string AdbTopIsNull
        {
            get { return nameof(AdbTopIsNull); }
        }
    }
}
