// Stand-in for the paid Aspose.PDF library, which no registry here serves: only the members that
// src/Numberer.cs calls, written from those callers. The PDF work is done by iTextSharp.LGPLv2.Core.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Pdf.Text;
using iTextSharp.text.pdf;

namespace Aspose.Pdf
{
    public enum HorizontalAlignment { None, Left, Center, Right }

    public enum VerticalAlignment { None, Top, Center, Bottom }

    public enum PasswordType { None, User, Owner, Inaccessible }

    public class InvalidPasswordException : Exception
    {
        public InvalidPasswordException(string message) : base(message) { }
    }

    public class Color
    {
        internal System.Drawing.Color Rgb;

        public static Color FromRgb(System.Drawing.Color color)
        {
            return new Color { Rgb = color };
        }
    }

    public class Document : IDisposable
    {
        readonly PdfReader reader;
        bool decrypted;

        public Document(string file) : this(file, null) { }

        public Document(string file, string password)
        {
            try
            {
                reader = new PdfReader(file, password == null ? null : Encoding.UTF8.GetBytes(password));
            }
            catch (BadPasswordException ex)
            {
                throw new InvalidPasswordException(ex.Message);
            }
            Pages = new List<Page>();
            for (int number = 1; number <= reader.NumberOfPages; number++)
                Pages.Add(new Page(number, reader.GetPageSize(number)));
        }

        public List<Page> Pages { get; private set; }

        public void Decrypt()
        {
            decrypted = true;
        }

        // An encrypted file keeps its encryption (append mode) unless Decrypt() was called.
        public void Save(string path)
        {
            using (FileStream output = new FileStream(path, FileMode.Create))
            {
                PdfStamper stamper;
                PdfReader.AllowOpenWithFullPermissions = true;
                try
                {
                    stamper = new PdfStamper(reader, output, '\0', reader.IsEncrypted() && !decrypted);
                }
                finally
                {
                    PdfReader.AllowOpenWithFullPermissions = false;
                }
                foreach (Page page in Pages)
                    foreach (TextStamp stamp in page.Stamps)
                        stamp.Draw(stamp.Background ? stamper.GetUnderContent(page.Number) : stamper.GetOverContent(page.Number), page.PageInfo);
                stamper.Close();
            }
        }

        public void Dispose()
        {
            reader.Close();
        }
    }

    public class PageInfo
    {
        public double Width { get; internal set; }
        public double Height { get; internal set; }
    }

    public class Page
    {
        internal readonly List<TextStamp> Stamps = new List<TextStamp>();

        internal Page(int number, iTextSharp.text.Rectangle size)
        {
            Number = number;
            PageInfo = new PageInfo { Width = size.Width, Height = size.Height };
        }

        public int Number { get; private set; }
        public PageInfo PageInfo { get; private set; }

        // The stamp is drawn as it stands now: callers reuse one TextStamp with another Value.
        public void AddStamp(TextStamp stamp)
        {
            Stamps.Add(stamp.Copy());
        }
    }

    public class TextStamp
    {
        public TextStamp(string value)
        {
            Value = value;
            TextState = new TextState();
        }

        public string Value { get; set; }
        public TextState TextState { get; private set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public double LeftMargin { get; set; }
        public double RightMargin { get; set; }
        public double TopMargin { get; set; }
        public double BottomMargin { get; set; }
        public double XIndent { get; set; }
        public double YIndent { get; set; }
        public double RotateAngle { get; set; }
        public bool WordWrap { get; set; }
        public double Width { get; set; }
        public bool Background { get; set; }

        internal TextStamp Copy()
        {
            TextStamp copy = (TextStamp)MemberwiseClone();
            copy.TextState = TextState.Copy();
            return copy;
        }

        // Margins are measured from the page's edges; XIndent/YIndent from its lower left corner where no alignment is set.
        internal void Draw(PdfContentByte canvas, PageInfo page)
        {
            string name = TextState.Font == null ? "Helvetica" : TextState.Font.FontName;
            BaseFont font = BaseFont.CreateFont(TextState.FontStyle == FontStyles.Bold ? name + "-Bold" : name, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            float size = TextState.FontSize;
            float leading = size * 1.2f;
            List<string> lines = Lines(font, size);
            double top = VerticalAlignment == VerticalAlignment.Top ? page.Height - TopMargin - size
                : VerticalAlignment == VerticalAlignment.Bottom ? BottomMargin + (lines.Count - 1) * leading
                : YIndent + (lines.Count - 1) * leading;
            System.Drawing.Color color = TextState.ForegroundColor == null ? System.Drawing.Color.Black : TextState.ForegroundColor.Rgb;
            canvas.BeginText();
            canvas.SetFontAndSize(font, size);
            canvas.SetTextRenderingMode((int)TextState.RenderingMode);
            canvas.SetRgbColorFill(color.R, color.G, color.B);
            for (int i = 0; i < lines.Count; i++)
            {
                float width = font.GetWidthPoint(lines[i], size);
                double x = HorizontalAlignment == HorizontalAlignment.Left ? LeftMargin
                    : HorizontalAlignment == HorizontalAlignment.Center ? (page.Width - width) / 2
                    : HorizontalAlignment == HorizontalAlignment.Right ? page.Width - RightMargin - width
                    : XIndent;
                canvas.ShowTextAligned(PdfContentByte.ALIGN_LEFT, lines[i], (float)x, (float)(top - i * leading), (float)RotateAngle);
            }
            canvas.EndText();
        }

        List<string> Lines(BaseFont font, float size)
        {
            List<string> lines = new List<string>();
            string line = null;
            foreach (string word in Value.Split(' '))
            {
                if (line == null)
                    line = word;
                else if (WordWrap && font.GetWidthPoint(line + " " + word, size) > Width)
                {
                    lines.Add(line);
                    line = word;
                }
                else
                    line += " " + word;
            }
            lines.Add(line);
            return lines;
        }
    }
}

namespace Aspose.Pdf.Text
{
    public enum FontStyles { Regular, Bold }

    public enum TextRenderingMode { FillText }

    public class Font
    {
        public string FontName { get; internal set; }
    }

    public static class FontRepository
    {
        public static Font FindFont(string fontName)
        {
            return new Font { FontName = fontName };
        }
    }

    public class TextState
    {
        public float FontSize { get; set; }
        public Font Font { get; set; }
        public FontStyles FontStyle { get; set; }
        public TextRenderingMode RenderingMode { get; set; }
        public Color ForegroundColor { get; set; }

        internal TextState Copy()
        {
            return (TextState)MemberwiseClone();
        }
    }
}

namespace Aspose.Pdf.Facades
{
    public class PdfFileInfo : IDisposable
    {
        // User: the empty password opens the file but is not its owner password; Owner: it is the owner password.
        public PdfFileInfo(string file)
        {
            try
            {
                PdfReader reader = new PdfReader(file);
                IsEncrypted = reader.IsEncrypted();
                HasEditPassword = !reader.IsOpenedWithFullPermissions;
                PasswordType = !IsEncrypted ? PasswordType.None : HasEditPassword ? PasswordType.User : PasswordType.Owner;
                reader.Close();
            }
            catch (BadPasswordException)
            {
                IsEncrypted = true;
                HasEditPassword = true;
                PasswordType = PasswordType.Inaccessible;
            }
        }

        public bool IsEncrypted { get; private set; }
        public PasswordType PasswordType { get; private set; }
        public bool HasEditPassword { get; private set; }

        public void Dispose() { }
    }
}
