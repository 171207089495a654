/*
 * Lets an entity move its state forward by a given number of seconds.
 */
namespace AI
{
    public interface IOfflineEntity : IEntity
    {
        void PassTime( float seconds );
    }
}
