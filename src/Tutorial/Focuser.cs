/*
 * Serialized box size and offset that FocusService reads through IFocuser to size the overlay
 * opening around a world object. Each property reads and writes one serialized field.
 */
using UnityEngine;

namespace Tutorial
{
    public class Focuser : MonoBehaviour, IFocuser
    {
        /// <summary>
        /// This is a full width: FocusService halves it and scales it by UIPositioner.WidthFactor.
        /// </summary>
        [SerializeField]
        private int Width;
    
        [SerializeField] 
        private int Height;
    
        [SerializeField] 
        private int Xoffset;
    
        [SerializeField] 
        private int Yoffset;

        public int FocusWidth
        {
            get => Width;
            set => Width = value;
        }

        public int FocusHeight
        {
            get => Height;
            set => Height = value;
        }

        public int OffsetX
        {
            get => Xoffset;
            set => Xoffset = value;
        }

        public int OffsetY
        {
            get => Yoffset;
            set => Yoffset = value;
        }
    }
}
