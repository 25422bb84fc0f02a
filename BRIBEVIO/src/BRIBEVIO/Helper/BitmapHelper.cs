/*
 * Creates and copies GDI+ bitmaps, draws text on them and reduces them to black and white.
 * getEmptyWhiteBitmap gives a white 24 bpp canvas, and copyBitmap draws an existing image onto one
 * at a chosen dpi. The two text methods split a rectangle into equal cells, one per string, and
 * draw each string upright or turned 180 degrees. convertToFormat1bppIndexed reads source pixels
 * straight from locked memory and sets a bit through SetIndexedPixel for each pixel brighter than
 * half. The caller owns every returned bitmap.
 */
namespace BRIBEVIO.Helper;

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

public static class BitmapHelper
{
    public static void freeBitmap(
        Bitmap bmpBitmapToFree)
    {
        if (bmpBitmapToFree != null)
        {
            bmpBitmapToFree.Dispose();
            bmpBitmapToFree = null;
        }
    }

    public static Bitmap getEmptyWhiteBitmap(
        int intMaxWidth,
        int intMaxHeight,
        float fltHorizontalResolutionDpi,
        float fltVerticalResolutionDpi)
    {
        // Format24bppRgb has no alpha channel, so clearing to white gives a fully opaque canvas.
        Bitmap bitmap = new Bitmap(intMaxWidth, intMaxHeight, PixelFormat.Format24bppRgb);
        bitmap.SetResolution(fltHorizontalResolutionDpi, fltVerticalResolutionDpi);
        using (Graphics g = Graphics.FromImage(bitmap))
        {
            g.Clear(Color.White);
            g.Flush();
        }
        return bitmap;
    }

    public static Bitmap copyBitmap(
        Bitmap bmpOriginal,
        float fltResolution)
    {
        // The copy is always 24 bpp on white, so any transparency in the original is blended onto
        // white and the alpha channel is lost.
        Bitmap bmpReturnValue = getEmptyWhiteBitmap(
            bmpOriginal.Width,
            bmpOriginal.Height,
            fltResolution,
            fltResolution);
        using (Graphics g = Graphics.FromImage(bmpReturnValue))
        {
            // Drawing into a rectangle of the original pixel size keeps the copy pixel for pixel,
            // whatever the original's dpi.
            g.DrawImage(bmpOriginal, new Rectangle(0, 0, bmpOriginal.Width, bmpOriginal.Height));
        }
        return bmpReturnValue;
    }

    public static void drawStringToBitmap(
        Bitmap bmpDestination,
        Rectangle rctArea,
        string[] strStringList,
        StringFormat stfTextFormatter,
        Font fntFont,
        uint intEventGroup,
        bool bolShowRectangle = false)
    {
        using Graphics grfGraphics = Graphics.FromImage(bmpDestination);
        grfGraphics.SmoothingMode = SmoothingMode.AntiAlias;
        grfGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
        RectangleF rctStringArea;
        for (int intI = 0; intI < strStringList.Length; intI++)
        {
            // Cell width uses integer division. A 100-pixel area with three strings gives cells 33
            // wide at offsets 0, 33 and 66, so the last pixel column is never used. An empty list
            // draws nothing and never divides.
            rctStringArea = new RectangleF(rctArea.Location.X + (rctArea.Size.Width / strStringList.Length * intI), rctArea.Location.Y, rctArea.Size.Width / strStringList.Length, rctArea.Size.Height);
            grfGraphics.DrawString(strStringList[intI], fntFont, Brushes.Black, rctStringArea, stfTextFormatter);
            if (bolShowRectangle)
            {
                // draw the rectangle area around the text
                grfGraphics.DrawRectangle(new Pen(Brushes.Black), rctStringArea.X, rctStringArea.Y, rctStringArea.Width, rctStringArea.Height);
            }
        }
        grfGraphics.Flush();
    }

    public static void draw180DegreesRotatedStringToBitmap(
        Bitmap bmpDestination,
        Rectangle rctArea,
        string[] strStringList,
        StringFormat stfTextFormatter,
        Font fntFont,
        uint intEventGroup,
        bool bolShowRectangle = false)
    {
        using Graphics grfGraphics = Graphics.FromImage(bmpDestination);
        grfGraphics.SmoothingMode = SmoothingMode.AntiAlias;
        grfGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
        RectangleF rctStringArea;
        RectangleF rctMirroredText;
        for (int intI = 0; intI < strStringList.Length; intI++)
        {
            rctStringArea = new RectangleF(rctArea.Location.X + (rctArea.Size.Width / strStringList.Length * intI), rctArea.Location.Y, rctArea.Size.Width / strStringList.Length, rctArea.Size.Height);
            rctMirroredText = new RectangleF(new PointF(0, 0), rctStringArea.Size);
            // Moving the origin to the cell's bottom-right corner and rotating 180 degrees maps
            // the rectangle at (0,0) back onto the cell, upside down. For a cell at (10,20) sized
            // 30 by 40, the origin moves to (40,60), and the rotated corner (30,40) lands on
            // (10,20).
            grfGraphics.TranslateTransform(rctStringArea.Location.X + rctStringArea.Width, rctStringArea.Location.Y + rctStringArea.Height);  // set the origin of the drawing
            grfGraphics.RotateTransform(180);  // rotate the origin
            grfGraphics.DrawString(strStringList[intI], fntFont, Brushes.Black, rctMirroredText, stfTextFormatter);
            if (bolShowRectangle)
            {
                // draw the rectangle area around the text
                grfGraphics.DrawRectangle(new Pen(Brushes.Black), rctMirroredText.X, rctMirroredText.Y, rctMirroredText.Width, rctMirroredText.Height);
            }
            // Transforms add up on the Graphics object, so without this reset each later cell
            // would be shifted and rotated on top of the previous one.
            grfGraphics.ResetTransform();
        }
        grfGraphics.Flush();
    }

    public static Bitmap convertToFormat1bppIndexed(
        Bitmap bmpImage)
    {
        // get some attributes from the original picture
        BitmapData bmd = bmpImage.LockBits(
            new Rectangle(0, 0, bmpImage.Width, bmpImage.Height),
            ImageLockMode.ReadOnly,
            bmpImage.PixelFormat);

        // create new bitmap with 1 BPP
        Bitmap bmp1bppIndexed = new Bitmap(
            bmpImage.Width,
            bmpImage.Height,
            PixelFormat.Format1bppIndexed);
        bmp1bppIndexed.SetResolution(bmpImage.HorizontalResolution, bmpImage.VerticalResolution);
        // A new 1 bpp bitmap starts with every bit zero, which is black in its default two-colour
        // palette, so only bright pixels need writing.
        BitmapData bmd1bppImageAttribute = bmp1bppIndexed.LockBits(
            new Rectangle(0, 0, bmp1bppIndexed.Width, bmp1bppIndexed.Height),
            ImageLockMode.ReadWrite,
            PixelFormat.Format1bppIndexed);

        // bytes per pixel of the original picture
        int intBytesPerPixel = 3;
        // The source is locked in its own pixel format, so the offsets below walk its raw layout.
        // Indexed formats, and any format not listed here, are rejected.
        switch (bmpImage.PixelFormat)
        {
            case PixelFormat.Format48bppRgb:
                intBytesPerPixel = 6;
                break;
            case PixelFormat.Format16bppGrayScale:
                intBytesPerPixel = 2;
                break;
            case PixelFormat.Format16bppArgb1555:
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
                intBytesPerPixel = 2;
                break;
            case PixelFormat.Format24bppRgb:
                intBytesPerPixel = 3;
                break;
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format32bppRgb:
                intBytesPerPixel = 4;
                break;
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                intBytesPerPixel = 8;
                break;
            default:
                throw new Exception("Unsupported picture format. The format '" + bmpImage.PixelFormat.ToString() + "' is not supported.");
        }

        // iterate through the picture by pixel and set the bright pixels in the
        // new bitmap; all other pixels stay black
        Color clrColor;
        int intByteOffset;
        for (int intY = 0; intY < bmpImage.Height; intY++)
        {
            for (int intX = 0; intX < bmpImage.Width; intX++)
            {
                // Rows start at multiples of Stride because rows can be padded. For a 24 bpp image
                // 10 pixels wide, a row holds 30 bytes of pixels but its stride is 32.
                intByteOffset = (intY) * bmd.Stride + (intX) * intBytesPerPixel;

                // Reads bytes in B, G, R order at offsets 0, 1 and 2; 16 bit formats have only
                // offsets 0 and 1, so offset 1 also stands in for R. For 16, 48 and 64 bit
                // formats these bytes are not 8-bit color channels, so the brightness is only
                // approximate.
                clrColor = Color.FromArgb(
                    Marshal.ReadByte(bmd.Scan0, intByteOffset + Math.Min(2, intBytesPerPixel - 1)),
                    Marshal.ReadByte(bmd.Scan0, intByteOffset + 1),
                    Marshal.ReadByte(bmd.Scan0, intByteOffset));
                // GetBrightness is the mean of the largest and smallest channel. RGB(200,100,50)
                // gives (0.784 + 0.196) / 2 = 0.49 and stays black, while grey 128 gives 0.502 and
                // turns white.
                if (clrColor.GetBrightness() > 0.5)
                {
                    // the pixel is NOT black, so its a white one -> set it in the new bitmap as white as well
                    SetIndexedPixel(intX, intY, bmd1bppImageAttribute, true);
                }
            }
        }

        // unlock the bits
        bmp1bppIndexed.UnlockBits(bmd1bppImageAttribute);
        bmpImage.UnlockBits(bmd);

        return bmp1bppIndexed;
    }

    private static void SetIndexedPixel(
        int intX,
        int intY,
        BitmapData bmd1bppImageAttribute,
        bool bolBrigthPixel)
    {
        // Eight pixels share each byte, with the leftmost pixel in the most significant bit. Pixel
        // x = 10 sits in byte 1 of its row (10 >> 3) under mask 0x80 >> 2 = 0x20.
        int intIndex = intY * bmd1bppImageAttribute.Stride + (intX >> 3);

        // The byte is read and written back so the other seven pixels in it keep their values.
        byte bytPix = Marshal.ReadByte(bmd1bppImageAttribute.Scan0, intIndex);

        byte bytMask = (byte)(0x80 >> (intX & 0x7));

        if (bolBrigthPixel)
        {
            bytPix = (byte)(bytPix | bytMask);
        }
        else
        {
            // Inverting the mask turns 0x20 into 0xDF, so only this pixel's bit is cleared.
            bytPix = (byte)(bytPix & (bytMask ^ 0xff));
        }

        System.Runtime.InteropServices.Marshal.WriteByte(bmd1bppImageAttribute.Scan0, intIndex, bytPix);
    }
}
