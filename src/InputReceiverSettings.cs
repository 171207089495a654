/*
 * Holds the non-object input handler lists that the input receiver loads; a null list becomes
 * empty.
 */
using System.Collections.Generic;

public class InputReceiverSettings
{
    public List<IHoldPointerStationary> StationaryNonObjects;
    public List<IDraggable> DraggableNonObjects;
    public List<IClickable> ClickableNonObjects;
    public List<IPinchable> PinchableNonObjects;
}
