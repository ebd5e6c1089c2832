/*
 * Holds at most one element, casting incoming objects to TElement. It calls virtual hooks so
 * subclasses can react when that element is attached or detached.
 */
using System;
using GalaSoft.MvvmLight;

namespace SmartAccessKey.Core.ElementWrapper
{
    public abstract class ElementWrapper<TElement> : ObservableObject, IElementWrapper
    {
        protected TElement Element { get; private set; }

        protected virtual void OnElementAdded( TElement element )
        {
        }

        protected virtual void OnElementRemoved( TElement element )
        {
        }

        public bool IsCurrentElement( object d )
        {
            if ( d == null ) throw new ArgumentNullException( "d", "[NullGuard] d is null." );
            // Returns false when no element is held. The cast throws if d is not a TElement.
            return Element?.Equals( ( TElement ) d ) ?? false;
        }

        public void AddElement( object d )
        {
            if ( d == null ) throw new ArgumentNullException( "d", "[NullGuard] d is null." );
            var element = ( TElement ) d;
            // Replaces any earlier element without calling OnElementRemoved for it.
            Element = element;
            OnElementAdded( element );
        }

        public void RemoveElement( object d )
        {
            if ( d == null ) throw new ArgumentNullException( "d", "[NullGuard] d is null." );
            var element = ( TElement ) d;
            // Removing anything but the current element does nothing, so a stale removal cannot
            // clear a newer element.
            if ( !IsCurrentElement( element ) ) return;
            Element = default( TElement );
            OnElementRemoved( element );
        }
    }
}
