/*
 * A plain WPF separator that CreateFromLayout returns for Separator layout entries.
 */
namespace BelneLia.RensaVex.Modules.HysysPalette
{

  public class PaletteSeparator : System.Windows.Controls.Separator
  {
    public PaletteSeparator()
    {
    }
  }
}
