// Stand-in for Windows.Foundation: the geometry structs and the typed event handler that the app uses.
namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(Point point, Size size) { X = point.X; Y = point.Y; Width = size.Width; Height = size.Height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace Windows.Foundation.Collections
{
    /// <summary>Named by a using only; the vector type that XAML collections implement.</summary>
    public interface IObservableVector<T> { }
}
