/*
 * A staff view that follows whichever regular customer the saved trainer assignment names, and
 * awards bonus stat XP with flying text. Start spawns a comics bubble entity, creates the follow
 * target, then subscribes to the assignment so each change repoints the target. The subscription
 * lives as long as this object.
 */
using System;
using System.Linq;
using AI;
using UniRx;
using UnityEngine;



public class PersonalTrainer : StaffMemberView
{
    IFlyingTextService _flyingTextService;

    Staff _staff;
    FollowTarget _stateFollowTarget;

    [SerializeField]
    RectTransform ComicsBubbleParent;

    [SerializeField]
    GameObject ComicsBubblePrefab;

    protected override void Start()
    {
        _staff = Singleton<ServiceLocator>.Instance.GetService<Staff>();
        _flyingTextService = Singleton<ServiceLocator>.Instance.GetService<IFlyingTextService>();

        var comicsBubble = Instantiate(ComicsBubblePrefab, ComicsBubbleParent).GetComponent<ComicsBubble>();
        EntityContainer.AddEntity(new ComicsBubbleEntity(comicsBubble));

        // The follow target must exist before subscribing, because the handler writes to it and a
        // reactive property passes its current value to a new subscriber.
        GetTarget();
        _staff.State.PersonalTrainerAssignment.Subscribe(OnPersonalTrainerAssignedToCustomerChanged).AddTo(this);

        base.Start();
    }

    public int AddAndShowBonusStatXp(StatName statName, int xpGain)
    {
        // The gain is the star level squared plus a style bonus. For example, star level 3 with
        // Intense training gives 9 plus PersonalTrainerBonusIntense; other styles add nothing.
        int level = GetComponent<StaffMemberView>().Contract.StarLevel;
        // Use star level power of 2 to determine the base xp gain
        int baseXpGain = (int)Mathf.Pow(level, 2);

        TrainingStyle trainingStyle = _staff.PersonalTrainerTrainingStyle;
        if (trainingStyle == TrainingStyle.Intense)
        {
            baseXpGain += _staffSettings.PersonalTrainerBonusIntense;
        }
        else if (trainingStyle == TrainingStyle.Harsh)
        {
            baseXpGain += _staffSettings.PersonalTrainerBonusHarsh;
        }

        FlyingTextType type;

        switch (statName)
        {
            case StatName.Strength:
                type = FlyingTextType.StrengthXpGain;
                break;
            case StatName.Speed:
                type = FlyingTextType.SpeedXpGain;
                break;
            // Strength and Speed get their own text types, and any other stat is shown as beauty
            // XP.
            default:
                type = FlyingTextType.BeautyXpGain;
                break;
        }

        _flyingTextService.ShowFlyingText(new FlyingTextOptions
        {
            WorldPos = transform.position + Vector3.up,
            Type = type,
            Value = baseXpGain
        });

        return baseXpGain;
    }

    protected override ITargetPosition GetTarget()
    {
        if(_stateFollowTarget == null)
        {
            _stateFollowTarget = new FollowTarget();
        }
        return _stateFollowTarget;
    }

    void OnPersonalTrainerAssignedToCustomerChanged(string regularName)
    {
        if (!string.IsNullOrEmpty(regularName))
        {
            var regular = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>().RegularCustomers
                .FirstOrDefault(r => r.Name == regularName);
            // A name with no matching regular customer clears the follow target.
            if (regular == null)
            {
                _stateFollowTarget.Target = null;
                return;
            }
            _stateFollowTarget.Target = regular.transform;
            _stateFollowTarget.Regular = regular;
        }
        else
        {
            // A null or empty assignment stops the trainer following anyone.
            _stateFollowTarget.Target = null;
        }
    }

    void ClearAssignment(Unit unit)
    {
        _staff.State.PersonalTrainerAssignment.Value = null;
    }
}
