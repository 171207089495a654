/*
 * Keeps a broom effect hopping to random spots around its parent while active. ActivateBroomEffect
 * shows or hides it and, on activation, resets the timer and picks a first spot; Update then moves
 * it again each time the interval from the staff settings passes.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class BroomAnimator : MonoBehaviour, AI.IEntity
{
    [SerializeField] private Transform BroomPositioner;

    private StaffSettings _staffSettings;

    private bool _isActive;
    private float _timer;

    private void Start()
    {
        _staffSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<StaffSettings>();
    }

    public void ActivateBroomEffect(bool shouldActivate)
    {
        _isActive = shouldActivate;
        BroomPositioner.gameObject.SetActive(shouldActivate);
        if (shouldActivate)
        {
            _timer = 0;
            ChangeBroomPosition();
        }
    }

    void Update()
    {
        if (!_isActive)
        {
            return;
        }

        // The timer only advances while active; a reactivation restarts it from zero.
        _timer += Time.deltaTime;

        if(_timer > _staffSettings.BroomEffectStayInPlaceSeconds)
        {
            ChangeBroomPosition();
            _timer = 0;
        }
    }

    private void ChangeBroomPosition()
    {
        // Offsets stay within one unit on x and z, at a fixed local height of 0.5.
        BroomPositioner.localPosition = new Vector3(Random.Range(-1.0f, 1.0f), 0.5f, Random.Range(-1.0f, 1.0f));
    }
}
