/*
 * Untyped contract for attaching, detaching and checking a wrapper's element.
 */
namespace SmartAccessKey.Core.ElementWrapper
{
    public interface IElementWrapper
    {
        bool IsCurrentElement( object d );

        void AddElement( object d );

        void RemoveElement( object d );
    }
}
