/*
 * Drives a clickable floating object in the speed minigame. It wanders between random points
 * inside a rectangle and, when clicked, reports which line segments it overlaps. Init sets the
 * bounds, the two speeds and the collision radius, and Update eases the object toward its target
 * each frame while the game plays and the object is not pinned. SetTargetPos starts a faster blast
 * toward a given point that lasts until the point is reached, and PinDown or Unpin freeze the
 * object and toggle its marker.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Minigames
{
    public class FloatyClickModule : MonoBehaviour, IClickable
    {
        [SerializeField]
        private GameObject Pinned;

        private IMinigameSpeed _minigameSpeed;

        private Vector3 _targetPos;
        /// <summary>
        /// Packs the x range in x and y and the y range in z and w; (-2, 2, -1, 1) allows x from -2
        /// to 2 and y from -1 to 1.
        /// </summary>
        private Vector4 _constraints;
        private float _speed;
        private float _regularSpeed;
        private float _blastSpeed;
        private bool _blast;
        private bool _isPinned;
        private float _collisionSphereRadius;
        
    
        public void Init(Vector4 constraints, float regularSpeed, float blastSpeed, IMinigameSpeed minigameSpeed)
        {
            _constraints = constraints;
            _speed = _regularSpeed = regularSpeed;
            _blastSpeed = blastSpeed;
            _minigameSpeed = minigameSpeed;
            _isPinned = false;
            // The radius is scaled by the x scale alone.
            _collisionSphereRadius = GetComponent<SphereCollider>().radius * transform.localScale.x;
            SetRandomTargetPos();
        }

        public InputModulePriority Priority => InputModulePriority.SpeedFloatyClick;

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        /// <summary>
        /// Returning false while pinned lets the receiver's click loop offer the click to the next
        /// clickable.
        /// </summary>
        public bool OnClick(Ray ray)
        {
            if (_isPinned)
            {
                return false;
            }

            // Both flags can be true when the sphere touches segments of both lines.
            Collider[] results = Physics.OverlapSphere(transform.position, _collisionSphereRadius);
            bool lineOneHit = false;
            bool lineTwoHit = false;
            for (int i = 0; i < results.Length; i++)
            {
                SegmentCollider segment = results[i].GetComponent<SegmentCollider>();
                if(segment == null)
                {
                    continue;
                }

                if(segment.IsLine1)
                {
                    lineOneHit = true;
                } else
                {
                    lineTwoHit = true;
                }
            }
            _minigameSpeed.OnFloatyClick(this, lineOneHit, lineTwoHit);
            return true;
        }
        
        public void SetTargetPos(Vector3 target)
        {
            _targetPos = target;
            _blast = true;
            _speed = _blastSpeed;
        }

        public void PinDown()
        {
            _isPinned = true;
            Pinned.SetActive(true);
        }

        public void Unpin()
        {
            _isPinned = false;
            Pinned.SetActive(false);
            SetRandomTargetPos();
        }

        private void Update()
        {
            if (_isPinned || !_minigameSpeed.IsGamePlaying())
            {
                return;
            }

            // A squared distance below 0.1 means within about 0.32 units of the target.
            if ((transform.localPosition - _targetPos).sqrMagnitude < 0.1f)
            {
                if (_blast)
                {
                    _speed = _regularSpeed;
                    _blast = false;
                }
                SetRandomTargetPos();
            } else
            {
                // The step is a fixed fraction of the remaining gap each frame, not scaled by
                // deltaTime; a speed of 0.1 closes 10% of the gap per frame.
                transform.localPosition = Vector3.Lerp(transform.localPosition, _targetPos, _speed);
            }
        }

        private void SetRandomTargetPos()
        {
            float x = Random.Range(_constraints.x, _constraints.y);
            float y = Random.Range(_constraints.z, _constraints.w);
            // Targets lie on z = 0 in local space.
            _targetPos = new Vector3(x, y, 0f);
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position, _collisionSphereRadius);
        }
    }
}
