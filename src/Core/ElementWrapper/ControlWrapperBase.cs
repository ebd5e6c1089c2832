/*
 * Narrows the element wrapper to UI elements, adding no members.
 */
using Windows.UI.Xaml;

namespace SmartAccessKey.Core.ElementWrapper
{
    public class ControlWrapperBase<TElement> : ElementWrapper<TElement> where TElement : UIElement
    {
    }
}
