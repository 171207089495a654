/*
 * A customer's preferred machine name, and whether a machine of that name has been used.
 */
namespace AI {
    public class PreferredEquipment : IEntity {
        public string EquipmentName;
        public bool Satisfied;

        public PreferredEquipment(string preferredEquipment) {
            EquipmentName = preferredEquipment;
        }
    }
}
