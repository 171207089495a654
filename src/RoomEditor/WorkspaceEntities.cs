namespace RoomEditor
{
    using UnityEngine;

    /// <summary>
    /// What the workspace edits: the gym's own entities. Handles the workspace's add and remove
    /// events by placing into and taking out of the gym and its collisions.
    /// </summary>
    public class WorkspaceEntities : MonoBehaviour
    {
        private IGymService _gym;
        private CollisionService _collisionService;

        private void Awake()
        {
            _gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            _collisionService = Singleton<ServiceLocator>.Instance.GetService<CollisionService>();
        }

        public void AddEntity(Vector3 position, Quaternion rotation, PhysicalEntity entity)
        {
            _gym.CreateEntityInsideGymAt(entity, position, rotation);
        }

        public void RemoveEntity(EntityView entityView, CollisionMatrix collisionMatrix)
        {
            _collisionService.RemoveEntity(entityView, collisionMatrix);
            _gym.RemoveEntity(entityView.gameObject);
            Destroy(entityView.gameObject);
        }
    }
}
