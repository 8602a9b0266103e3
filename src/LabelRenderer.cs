using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;

namespace PelsaRo.Labels
{
    /// <summary>
    /// Contains methods to render zebra label templates or templates for standard printers.
    /// </summary>
    internal class LabelRenderer
    {
        /// <summary>
        /// True when the value converts to an Int32. A numeric SKU with more than ten digits, or
        /// beyond ±2147483647, counts as non-numeric, as do decimals and strings with spaces.
        /// </summary>
        public static bool CheckIfIntUsingConvert(object value)
        {
            try
            {
                Convert.ToInt32(value);

                return true;
            }
            catch (OverflowException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one template per item and joins them all into a single printer job string. Items
        /// the user declines at the prompt are left out.
        /// </summary>
        internal static string RenderLabel(List<RegisterItem> listOfItems, LabelTemplate SelectedLabelTemplate)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < listOfItems.Count; i++)
            {
                // Barcode value is SKU...if empty use the Name ....Too bad.
                string BarCodeValue;
                // An empty SKU falls back to the item name as the barcode value.
                if (listOfItems[i].SKU == null || listOfItems[i].SKU == string.Empty)
                    BarCodeValue = listOfItems[i].Name;
                else
                    BarCodeValue = listOfItems[i].SKU;

                bool IsNumericBarcode = true;
                // Check if the value is numeric for a sku, if no clearly its not
                if (!CheckIfIntUsingConvert(BarCodeValue)) IsNumericBarcode = false;

                // The second part of the condition reduces to "shorter than 9 characters"; only
                // longer non-numeric values trigger the prompt.
                if (IsNumericBarcode || (!IsNumericBarcode && BarCodeValue.Length < 9))
                {
                    //determine the num of spaces to template and the length of each item based on the printer type.
                    string TemplateToUse = GetLabelTemplate(SelectedLabelTemplate, BarCodeValue);

                    // Format arguments: {0} name, {1} barcode, {2} price. Braces inside a name are
                    // not escaped here, since only the template text is a format string.
                    stringBuilder.AppendFormat(TemplateToUse, listOfItems[i].Name, BarCodeValue, listOfItems[i].UnitPrice.ToString("C"));
                }
                else
                if (System.Windows.Forms.MessageBox.Show("This item does not have a SKU, we will attempt to print it's name as a barcode but it doesnt look numeric or short. You can correct this in QuickBooks Online. Do you want to continue anyway?", "Abnormal Barcode", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    //determine the num of spaces to template and the length of each item based on the printer type.
                    string TemplateToUse = GetLabelTemplate(SelectedLabelTemplate, BarCodeValue);

                    stringBuilder.AppendFormat(TemplateToUse, listOfItems[i].Name, BarCodeValue, listOfItems[i].UnitPrice.ToString("C"));
                }

            }
            return stringBuilder.ToString();
        }

        private static bool IsNumeric(string input)
        {
            var regex = new Regex("^-?[0-9]+(?:\\.[0-9]+)?$");

            return regex.IsMatch(input);
        }

        /// <summary>
        /// Builds the label commands and centres the barcode on a 456-dot-wide label. A width that
        /// is only estimated gives a fixed padding of 10.
        /// </summary>
        private static string GetLabelTemplate(LabelTemplate selectedLabelTemplate, string barcodeValue)
        {
            int paperWidth = 456;
            int barWidth = 3;
            int bar0 = 1;
            int bar1 = 1;
            int bar2 = 1;
            int barcodeLengthPixels;
            bool IsNumericBarcode;
            if (LabelRenderer.CheckIfIntUsingConvert(barcodeValue))
            {
                IsNumericBarcode = true;
                // This is how many pixels wide this label should be (456)
                // This is based on mode U & A from http://www.barcodeisland.com/escpos.phtml#bc_cut
                //Need to calc pixel length differently for Mode C which is a set of 2 digits per char
                if ((barcodeValue.Length % 2) == 0)
                {
                    // An even number of digits is packed two per symbol. For example, 12 digits
                    // gives (6*11+11+11+13)*3 = 303 dots, so the padding is (456-303)/2 = 76.
                    barcodeLengthPixels = (((barcodeValue.Length / 2) * 11) + (bar0 * 11) + (bar1 * 11) + (bar2 * 13)) * barWidth;
                }
                else
                {
                    // An odd length is counted one symbol per digit. For example, 7 digits gives
                    // (77+35)*3 = 336 dots, so the padding is 60.
                    barcodeLengthPixels = ((barcodeValue.Length * 11) + (bar0 * 11) + (bar1 * 11) + (bar2 * 13)) * barWidth;
                }
            }
            else
            {
                IsNumericBarcode = false;
                barcodeLengthPixels = paperWidth - 20;
            }
            // A long numeric value can make this negative, which puts the field origin off the
            // label.
            var efficientPadding = (paperWidth - barcodeLengthPixels) / 2;

            var template = new StringBuilder();

            switch (selectedLabelTemplate)
            {
                case LabelTemplate.StandardLabel:

                    //ESCX - This template must start with ESCX - clears and buffer
                    template.Append("^XA");
                    //ESC CI28 - Set Character Set to UTF-8
                    template.Append("^CI28");
                    template.Append("^CF0,40");
                    template.Append("^FO10,30,2^FB436,5,,C^FD{0}^FS");
                    template.Append("^FO10,105^GB440,80,40,W^FS");
                    template.Append("^FO10,110,2^A0,35^FB436,,,C^FD{2}^FS");
                    template.Append("^BY3,,60");//Set default barcode width and height
                    if (IsNumericBarcode && barcodeValue.Length % 2 == 0)
                    {
                        //   N       No Human Readable Characters,
                        template.Append("^FO" + efficientPadding.ToString() + ",150^BC,,,,,N^FD>;{1}^FS");
                    }
                    else
                    {
                        template.Append("^FO" + efficientPadding.ToString() + ",150^BC,,,,,A^FD{1}^FS");
                    }
                    template.Append("^XZ");
                    break;
                // Same layout without the price field. The title moves to y=50 and the barcode
                // moves up to y=130.
                case LabelTemplate.StandardLabelNoPrice:

                    //ESCX - This template must start with ESCX - clears and buffer
                    template.Append("^XA");
                    //ESC CI28 - Set Character Set to UTF-8
                    template.Append("^CI28");
                    template.Append("^CF0,40");
                    template.Append("^FO10,50,2^FB436,5,,C^FD{0}^FS");
                    template.Append("^FO10,105^GB440,80,40,W^FS");
                    template.Append("^BY3,,60");//Set default barcode width and height
                    if (IsNumericBarcode && barcodeValue.Length % 2 == 0)
                    {
                        //   N       No Human Readable Characters,
                        template.Append("^FO" + efficientPadding.ToString() + ",130^BC,,,,,N^FD>;{1}^FS");
                    }
                    else
                    {
                        template.Append("^FO" + efficientPadding.ToString() + ",130^BC,,,,,A^FD{1}^FS");
                    }

                    template.Append("^XZ");
                    break;
            }


            // An enum value that has no case here returns an empty string, and nothing is printed
            // for that item.
            return template.ToString();
        }
    }
}
