/*
 * Chooses a ComboBox item template: the presenter of the selection box is templated by the
 * ComboBox itself and gets SelectedTemplate, while list entries get DropDownTemplate.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace PriveRia.UI.ToolpathHoleDefinition {
  public class SortComboBoxItemTemplateSelector :DataTemplateSelector {

    public DataTemplate SelectedTemplate { get; set; }
    public DataTemplate DropDownTemplate { get; set; }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    public override DataTemplate SelectTemplate(object item, DependencyObject container) {
      var cPresenter = container as ContentPresenter;
      // A null or non-presenter container also gets DropDownTemplate.
      return cPresenter?.TemplatedParent is ComboBox ? SelectedTemplate : DropDownTemplate;
    }
  }
}
