using UnityEngine;
using UnityEngine.Serialization;
using UniRx;

public class DecorationView : MonoBehaviour, ICollectableView
{
	[Header("References")]
	[SerializeField] Transform SpawnFylingTextPos = null;
	[SerializeField] GameObject CrownsToCollectObject = null;
	public GameObject WarningObject;

	ICrownsService _crownsService;
	IFlyingTextService _flyingTextService;
	IAnalyticsService _analyticsService;

	public ReactiveProperty<int> CrownsToCollect { get; private set; }
	public bool ShowCrowns { get; set; }
    public Decoration Decoration { get { return GetComponent<EntityView>().Entity as Decoration; } }

	public void Collect()
	{
		var increment = CrownsToCollect.Value;

		// Nothing to collect: skips the flying text, analytics and the crown change.
		if (increment == 0) return;

		_flyingTextService.ShowFlyingText(new FlyingTextOptions {
			WorldPos = SpawnFylingTextPos.transform.position,
			Type = FlyingTextType.Crowns,
			Value = increment
		});

		_crownsService.Crowns.Value += increment;

		// Hiding crowns before zeroing means the change handler keeps the crowns object hidden.
		ShowCrowns = false;
		CrownsToCollect.Value = 0;

		_analyticsService.TrackCrownsSource("decor", "other", increment);
	}

	void OnCrownsToCollectChanged(int crowns)
	{
		// The crowns object needs both a positive amount and ShowCrowns set.
		CrownsToCollectObject.SetActive(crowns > 0 && ShowCrowns);
	}
}
