/*
 * Whether the last furniture use retained the customer, and the retain count for the current flow.
 */
namespace AI {
    public class FurnitureRetention : IEntity {
        public bool Retain;
        public int ConsequentialRetains;
    }
}
