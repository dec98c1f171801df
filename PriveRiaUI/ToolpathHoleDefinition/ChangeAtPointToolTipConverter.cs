/*
 * Builds a rich tooltip from a multi-binding of a header string, a dictionary of enum-keyed
 * settings and an optional int decimal precision. Convert fills an HTML template: each key's name
 * selects the matching $Name$ placeholder, which is replaced by ValueFormatString applied to the
 * key's resource text and its value formatted by GetValueString. Regular expressions then strip
 * unused placeholders and surplus empty paragraphs, and HtmlToXamlExtension turns the HTML into
 * the returned value. A missing format string or malformed input yields
 * DependencyProperty.UnsetValue, so the binding falls back. ConvertBack is not supported.
 */
using CNCSoftware.Controls;
using CNCSoftware.Controls.Converters;
using CNCSoftware.Controls.MarkupExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace PriveRia.UI.ToolpathHoleDefinition {
  #region ChangeAtPointToolTip
  public class ChangeAtPointToolTipConverter : IMultiValueConverter {
    #region private properties

    /// <summary>
    /// Every placeholder except $Header$ sits alone in its own paragraph, so the cleanup regex can
    /// drop it whole. The empty paragraphs act as separators between groups of settings.
    /// </summary>
    private const string ToolTip =
@"<h1>$Header$</h1>
<p>$JumpHeight$</p>
<p>$Clearance$</p>
<p>$Retract$</p>
<p>$Depth$</p>
<p>$FeedRate$</p>
<p>$Dwell$</p>
<p>$Stop$</p>
<p></p>
<p>$ManualEntry$</p>
<p>$ApplyTextAt$</p>
<p>$InsertTextAs$</p>
<p>$ManualText$</p>
<p></p>
<p>$CannedText$</p>
<p>$NumberCommands$</p>
<p></p>
<p>$Coolant$</p>
<p>$Flood$</p>
<p>$Mist$</p>
<p>$Tool$</p>";

    #endregion
    #region public properties

    public string HeaderFormatString { get; set; }

    /// <summary>
    /// Composite format where {0} receives the setting's resource-converted name and {1} its
    /// formatted value.
    /// </summary>
    public string ValueFormatString { get; set; }

    #endregion
    #region public  functions 

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      if (HeaderFormatString == null || ValueFormatString == null) { return DependencyProperty.UnsetValue; }

      if (values == null || !values.Any() || values.Length < 2) { return DependencyProperty.UnsetValue; }
      var header = values[0] as string;
      if(header == null) { return DependencyProperty.UnsetValue; }
      var dictionaryValues = values[1] as IDictionary;
      if(dictionaryValues == null) { return DependencyProperty.UnsetValue; }
      // A key that is not an Enum makes this cast throw instead of returning UnsetValue.
      var dictionary = CastDict(dictionaryValues).ToDictionary(entry => (Enum)entry.Key, entry => entry.Value);
      if(dictionary == null || dictionary.Count == 0) { return DependencyProperty.UnsetValue; }
      // The precision is stored in the field, so a later call without a third int value reuses the
      // last one rather than the default of 5.
      if (values.Length > 2 && values[2] is int) {
        decimalPrecision = (int)values[2];
      }
      var converter = new EnumToResxStringConverter();
      var returnValue = ToolTip;
      var headerString = string.Format(HeaderFormatString, header);
      returnValue = returnValue.Replace("$Header$", headerString);
      foreach (var key in dictionary.Keys) {
        // An enum key FeedRate yields "$FeedRate$"; a key with no placeholder in the template
        // changes nothing.
        string valueProperty = string.Format("${0}$", key);
        var valuePropertyString = converter.Convert(key, typeof(string), typeof(ChangeAtPointPropertyEnum),culture) as string;
        // A single key without a string resource aborts the whole tooltip.
        if (valuePropertyString == null) { return DependencyProperty.UnsetValue; }
          
        var valueString = GetValueString(dictionary[key], culture);

        var replaceString = string.Format(ValueFormatString, valuePropertyString, valueString);
        returnValue = returnValue.Replace(valueProperty, replaceString);
      }
      // Removes placeholders that had no dictionary entry; .+ cannot cross a newline, so each
      // match stays within one line.
      var removeSettingsPattern = @"<p>\$.+\$</p>";
      returnValue = Regex.Replace(returnValue, removeSettingsPattern, string.Empty);
      
      var removeBeginningBlankLinesPattern = @"</h1>(\s*<p></p>)+";
      returnValue = Regex.Replace(returnValue, removeBeginningBlankLinesPattern, "</h1>");

      // Each pass only merges non-overlapping pairs, so a run of three empty paragraphs needs two
      // passes to become one.
      var removeBlankLinesPattern = @"<p></p>\s*<p></p>";
      while(Regex.IsMatch(returnValue,removeBlankLinesPattern)) {
        returnValue = Regex.Replace(returnValue, removeBlankLinesPattern, "<p></p>");
      }

      // Drops a trailing separator, which is left behind when, for example, every Coolant-group
      // setting is absent.
      var removeEndingBlankLinesPattern = @"<p></p>\s*$";
      returnValue = Regex.Replace(returnValue, removeEndingBlankLinesPattern, string.Empty);

      return new HtmlToXamlExtension(returnValue, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name).ProvideValue(null);
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
      throw new NotSupportedException("ConvertBack is not supported in this Converter.");
    }

    /// <summary>
    /// Yields the non-generic dictionary's entries as a typed sequence so LINQ ToDictionary can be
    /// applied.
    /// </summary>
    private IEnumerable<DictionaryEntry> CastDict(IDictionary dictionary) {
      foreach (DictionaryEntry entry in dictionary) {
        yield return entry;
      }
    }

    /// <summary>
    /// Doubles use the stored decimalPrecision, ints use the culture, and enums use their resource
    /// text. Any other type, including null, becomes an empty string.
    /// </summary>
    private string GetValueString(object value, System.Globalization.CultureInfo culture) {
      if(value is double) {
        var doubleValue = (double)value;
        return new DoubleToStringConverter().Convert(doubleValue, typeof(string), decimalPrecision,culture) as string;
      } else if (value is int) {
        var intValue = (int)value;
        return intValue.ToString(culture);
      } else if (value is Enum) {
        var enumValue = (Enum)value;
        return new EnumToResxStringConverter().Convert(enumValue, typeof(string), typeof(ChangeAtPointPropertyEnum), culture) as string;
      } else if (value is string) {
        return (string)value;
      } else { return string.Empty; }
    }
    #endregion
    #region private properties
    /// <summary>
    /// Default precision used until a binding supplies a third int value.
    /// </summary>
    private int decimalPrecision = 5;
    #endregion
  }
  #endregion
}
