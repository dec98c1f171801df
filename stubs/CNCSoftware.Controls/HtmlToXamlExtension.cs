// Stand-in for the host program's control library (CNCSoftware.Controls): the markup extension the
// change-at-point tooltip calls.
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

namespace CNCSoftware.Controls.MarkupExtensions
{
    /// <summary>
    /// Turns small HTML (&lt;h1&gt; headings and &lt;p&gt; paragraphs, other tags dropped) into a
    /// TextBlock: a heading in bold, each paragraph on a line of its own, an empty paragraph as a
    /// blank line. It needs no service provider.
    /// </summary>
    public class HtmlToXamlExtension : MarkupExtension
    {
        private readonly string m_Html;

        /// <param name="html">The HTML to show.</param>
        /// <param name="assemblyName">The calling assembly; this stand-in resolves no resources from it.</param>
        public HtmlToXamlExtension(string html, string assemblyName)
        {
            m_Html = html;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var text = new System.Windows.Controls.TextBlock { TextWrapping = TextWrapping.Wrap };
            foreach (Match element in Regex.Matches(m_Html ?? string.Empty, @"<(h1|p)>(.*?)</\1>", RegexOptions.Singleline))
            {
                if (text.Inlines.Count > 0)
                {
                    text.Inlines.Add(new LineBreak());
                }
                var content = WebUtility.HtmlDecode(Regex.Replace(element.Groups[2].Value, "<[^>]*>", string.Empty));
                var run = new Run(content);
                text.Inlines.Add(element.Groups[1].Value == "h1" ? new Bold(run) : run);
            }
            return text;
        }
    }
}
