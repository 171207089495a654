/*
 * Names of equipment used in the current phase, which the gym equipment search skips.
 */
using System.Collections.Generic;

namespace AI
{
    public class EquipmentUsageHistory : IEntity
    {
        public List<string> AlreadyUsed = new List<string>();
    }
}
