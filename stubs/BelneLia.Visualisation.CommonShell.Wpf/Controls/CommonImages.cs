// Stand-in for the shell's shared image set (BelneLia.Visualisation.CommonImages): blank placeholders, as the images are not part of the build.
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BelneLia.Visualisation.CommonImages
{
    /// <summary>The shared images the shell names; each is a blank placeholder image.</summary>
    public partial class CommonImages
    {
        private static readonly CommonImages _instance = new CommonImages();

        public static CommonImages Instance { get { return _instance; } }

        private static ImageSource Blank()
        {
            BitmapSource image = BitmapSource.Create(1, 1, 96, 96, PixelFormats.Bgra32, null, new byte[4], 4);
            image.Freeze();
            return image;
        }

        public ImageSource ExportToExcel_32 { get; } = Blank();
        public ImageSource FileExportFile_32 { get; } = Blank();
        public ImageSource FontColor_16 { get; } = Blank();
    }
}
