namespace PriveRia.Interop;

public partial class ChangeAtPointModalContentViewModel
{
    /// <summary>
    /// Only a getter is overridden, so setting TypedContent here goes to the base property and not
    /// to m_TypedContent.
    /// </summary>
    public override ChangeAtPointModalViewModel TypedContent => m_TypedContent;
}
