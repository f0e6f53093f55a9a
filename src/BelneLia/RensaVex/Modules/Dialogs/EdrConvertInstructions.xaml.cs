/*
 * Builds a convert-or-revert confirmation dialog at run time. The constructor loads the XAML
 * first, because InitializeContent adds rows, columns and children to the grid that loading
 * creates. It then picks the EdrRevert_Title or EdrConvert_Title template by isrevert and fills in
 * name. InitializeContent stacks one auto-height text row per non-empty content string and ends
 * with a row holding the convert button, whose handler reports true to the caller of ShowDialog
 * and closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using BelneLia.RensaVex.Localization;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for EdrConvertInstructions.xaml
    /// </summary>
    public partial class EdrConvertInstructions : Window
    {
        public EdrConvertInstructions(string name,string[] contentStrs, string convertStr,string cancelStr, bool isrevert=false)
        {
            this.InitializeComponent();
            if (isrevert)
            {
                this.Title = string.Format(HysysShellRes.EdrRevert_Title, name);
            }
            else
            {
                this.Title = string.Format(HysysShellRes.EdrConvert_Title,name);
            }
            this.InitializeContent(contentStrs, convertStr, cancelStr);
        }
        private void InitializeContent(string[] contentStrs, string convertStr, string cancelStr)
        {
            // Counts only the rows actually added, so empty strings leave no gaps: {"A", "", "B"}
            // puts A in row 0 and B in row 1.
            int rowIndex = 0;
            for (int i = 0; i < contentStrs.Length; i++)
            {
                if (string.IsNullOrEmpty(contentStrs[i]))
                {
                    continue;
                }
                RowDefinition rowAuto = new RowDefinition();
                rowAuto.Height = GridLength.Auto;
                this.grid.RowDefinitions.Add(rowAuto);
                TextBlock content = new TextBlock();
                content.Text = contentStrs[i];
                content.Margin = new Thickness(12, 6, 12, 6);
                content.TextWrapping = TextWrapping.WrapWithOverflow;
                // The heading style keys on the array index, not on rowIndex, so if the first
                // entry is empty no text gets it.
                if (i == 0)
                {
                    content.FontWeight = FontWeights.Black;
                    content.Margin = new Thickness(9, 9, 12, 12);
                }
                // Replaces any earlier margin, so a one-entry array gets the bold weight but the
                // (12,6,12,12) margin.
                if (i == contentStrs.Length - 1)
                {
                    content.Margin = new Thickness(12, 6, 12, 12);
                }
                Grid.SetRow(content,rowIndex);
                Grid.SetColumnSpan(content, 2);
                this.grid.Children.Add(content);
                rowIndex++;
            }


            RowDefinition row = new RowDefinition();
            row.Height = GridLength.Auto;
            this.grid.RowDefinitions.Add(row);

            ColumnDefinition column = new ColumnDefinition();
            ColumnDefinition columnempty = new ColumnDefinition();
            // Zero-pixel width; the text blocks span both columns while the button sits in column
            // 0.
            columnempty.Width = new GridLength(00);
            this.grid.ColumnDefinitions.Add(column);
            this.grid.ColumnDefinitions.Add(columnempty);

            Button convert = new Button();
            convert.Content = convertStr;
            convert.HorizontalAlignment = HorizontalAlignment.Center;
            convert.Width = 80;
            convert.Margin = new Thickness(0,0,6,12);
            convert.Click += this.convertBtn_Click;
            Grid.SetRow(convert, contentStrs.Length);
            Grid.SetColumn(convert, 0);
            this.grid.Children.Add(convert);
        }
        private void convertBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        } 

    }
}
