/*
 * Checks the ZPL text that LabelRenderer.RenderLabel builds for a list of items. The first test
 * compares one whole label exactly; the others look for fragments that show barcode position and
 * mode, the fallback to the name when there is no SKU, and the template without a price. The last
 * test checks that RawPrinterHelper.SendFileToPrinter can read a file that another stream holds
 * open, and that it lets go of the file afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using PelsaRo.Labels;
using Xunit;

namespace PelsaRo.Labels.Tests;

public class LabelRendererTests
{
    private static string Render(LabelTemplate template, params RegisterItem[] items)
    {
        return LabelRenderer.RenderLabel(new List<RegisterItem>(items), template);
    }

    [Fact]
    public void StandardLabel_OddLengthNumericSku_CentresModeABarcodeAndPrintsPrice()
    {
        // The culture is set to en-US so that the price formats as $1.50; another culture could
        // give a different symbol or separator.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

        string zpl = Render(LabelTemplate.StandardLabel,
            new RegisterItem() { Name = "Cola", SKU = "1234567", UnitPrice = 1.5M },
            new RegisterItem() { Name = "Cola", SKU = "1234567", UnitPrice = 1.5M });

        Assert.Equal(
            "^XA^CI28^CF0,40^FO10,30,2^FB436,5,,C^FDCola^FS^FO10,105^GB440,80,40,W^FS" +
            "^FO10,110,2^A0,35^FB436,,,C^FD$1.50^FS^BY3,,60^FO60,150^BC,,,,,A^FD1234567^FS^XZ",
            zpl.Substring(0, zpl.Length / 2));
        // Two equal items give two equal labels, so the two halves of the text match, and halving
        // the length splits the text between them.
        Assert.Equal(zpl.Substring(0, zpl.Length / 2), zpl.Substring(zpl.Length / 2));
        // A doubled caret would show a ZPL command left empty.
        Assert.DoesNotContain("^^", zpl);
    }

    [Fact]
    public void StandardLabel_EvenLengthNumericSku_UsesPairedDigitsWithoutText()
    {
        string zpl = Render(LabelTemplate.StandardLabel, new RegisterItem() { Name = "Bag", SKU = "123456" });

        // With six digits, ^BC ends in N and the data starts with ">;", Code 128 subset C, which
        // packs digits in pairs. The barcode also starts further right: x 126 here, against 60 for
        // seven digits.
        Assert.Contains("^FO126,150^BC,,,,,N^FD>;123456^FS", zpl);
    }

    [Fact]
    public void StandardLabel_EmptySku_PrintsShortNameAsBarcode()
    {
        string zpl = Render(LabelTemplate.StandardLabel, new RegisterItem() { Name = "Gum", SKU = "" });

        // With no SKU, the name itself becomes the barcode data, at x 10.
        Assert.Contains("^FO10,150^BC,,,,,A^FDGum^FS", zpl);
    }

    [Fact]
    public void StandardLabelNoPrice_HasNoPriceField()
    {
        string zpl = Render(LabelTemplate.StandardLabelNoPrice, new RegisterItem() { Name = "Cola", SKU = "1234567", UnitPrice = 1.5M });

        // Without a price, the name moves from y 30 to y 50 and the barcode moves from y 150 to y
        // 130.
        Assert.Contains("^FO10,50,2^FB436,5,,C^FDCola^FS", zpl);
        Assert.Contains("^FO60,130^BC,,,,,A^FD1234567^FS", zpl);
        Assert.DoesNotContain("^A0,35", zpl);
        Assert.DoesNotContain("1.5", zpl);
    }

    [Fact]
    public void SendFileToPrinter_ReadsAFileOpenElsewhere_AndReleasesIt()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "^XA^XZ");
        try
        {
            // This stream allows others only to read. The helper can therefore open the file only
            // if it asks for read access alone; otherwise it gets an IOException and the test
            // fails.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Any exception other than DllNotFoundException still fails the test.
                try { RawPrinterHelper.SendFileToPrinter("No such printer", path); }
                catch (DllNotFoundException) { } // no spooler on this machine
            }

            // Opening with FileShare.None fails while any handle is still open, so this shows that
            // the helper closed its stream.
            new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }
        finally
        {
            File.Delete(path);
        }
    }
}
