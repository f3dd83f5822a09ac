/*
 * Holds a rectangle's left, top, width and height, which only code in this assembly can set.
 */
using System.Windows;

namespace SoldeRo.Base
{
    public class RectangleAreaModel
    {
        public double X { get; internal set; }//left
        public double Y { get; internal set; }//top
        public double Width { get; internal set; }
        public double Height { get; internal set; }
    }
}
