// Font resolver for PDFsharp's Core build where Windows fonts are missing (under Mono on Linux): the
// font families that the PDF export asks for and that PDFsharp's own platform resolver does not map
// are read from the metric-compatible fonts of the system (Calibri -> Carlito, Debian's
// fonts-crosextra-carlito).
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Fonts;

namespace Monitoring.WinForms.FoundEventsControls
{
    class SystemFontResolver : IFontResolver
    {
        static readonly Dictionary<string, string> Families = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "Calibri", "Carlito" } };
        const string FontsFolder = "/usr/share/fonts";

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            string family;
            if (!Families.TryGetValue(familyName, out family)) return null;
            return new FontResolverInfo(family + "-" + (bold ? "Bold" : "") + (italic ? "Italic" : "") + (bold || italic ? "" : "Regular"));
        }

        public byte[] GetFont(string faceName)
        {
            if (!Directory.Exists(FontsFolder)) return null;
            foreach (string file in Directory.GetFiles(FontsFolder, faceName + ".ttf", SearchOption.AllDirectories)) return File.ReadAllBytes(file);
            return null;
        }
    }
}
