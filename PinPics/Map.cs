/*
 * Subclass of GMapControl that adds no members of its own.
 */
using GMap.NET.WindowsPresentation;

namespace PinPics
{
    class Map : GMapControl
    {
        
    }
}
