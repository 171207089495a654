/*
 * Holds a customer's satisfaction score, which the behaviours drain while nothing free is found
 * and treat as giving up at zero or below, and shows the matching dissatisfaction bubbles.
 */
using UnityEngine;

namespace AI {
    public class CustomerSatisfaction : IEntity {
        private readonly ComicsBubble _comicsBubble;

        public CustomerSatisfaction(ComicsBubble comicsBubble, float satisfaction) {
            _comicsBubble = comicsBubble;
            Satisfaction = satisfaction;
        }
        
        public float Satisfaction { get; set; }

        public void UnsatisfiedNoEquipment() {
            _comicsBubble.ShowDissatisfactionBubbleNoEquipment();
        }
        
        public void UnsatisfiedNoFurniture() {
            _comicsBubble.ShowDissatisfactionBubbleNoFurniture();
        }
    }
}
