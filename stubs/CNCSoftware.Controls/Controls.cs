// Stand-in for the host program's control library (CNCSoftware.Controls): the two controls the
// screens place. They keep the behaviour of the WPF controls they build on.
namespace CNCSoftware.Controls
{
    /// <summary>
    /// A collapsible section of a screen.
    /// </summary>
    public class AdvancedExpander : System.Windows.Controls.Expander
    {
    }

    /// <summary>
    /// An input box for a value or an expression.
    /// </summary>
    public class EvaluatorBox : System.Windows.Controls.TextBox
    {
    }
}
