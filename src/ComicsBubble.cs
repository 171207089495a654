using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Random = UnityEngine.Random;
using Tutorial;

public class ComicsBubble : MonoBehaviour
{
	#region Properties

	/// <summary>
	/// Type of the bubble at the head of the queue while it plays; set to null when ShowBubble
	/// finds the queue empty and no sequence running.
	/// </summary>
	public ReactiveProperty<ComicsBubbleType?> IsActive { get; private set; }

	#endregion

	#region Fields

	/// <summary>
	/// Holds a queue of comics bubble data 
	/// </summary>
	List<ComicsBubbleData> _queue;

	/// <summary>
	/// Emits each bubble's data at the moment its show sequence starts.
	/// </summary>
	readonly Subject<ComicsBubbleData> _onComicBubbleShown = new Subject<ComicsBubbleData>();

	/// <summary>
	/// Holds a reference to the currently running show tween
	/// </summary>
	Tween _bubbleShowTween;

	#endregion

	/// <summary>
	/// Holds a reference to the base of the component, the object to be hidden or shown depending on the whether there are bubbles to be displayed
	/// </summary>
	[SerializeField]
	GameObject Base;

	/// <summary>
	/// Holds a reference to the game object displaying the preferred equipment panel
	/// </summary>
	[SerializeField]
	GameObject EquipmentPreferrencePanel;

	/// <summary>
	/// Holds a reference to the image displaying the preferred equipment sprite 
	/// </summary>
	[SerializeField]
	Image EquipmentPreferenceImage;

	/// <summary>
	/// Holds a reference to the game object displaying the 3P panel
	/// </summary>
	[SerializeField]
	GameObject Message3PPanel;

	/// <summary>
	/// Holds a reference to the image displaying the sprite on the 3P bubble 
	/// </summary>
	[SerializeField]
	Image Message3PImage;

	/// <summary>
	/// Holds a reference to the image the emoji on the 3P bubble 
	/// </summary>
	[SerializeField]
	Image Message3PEmoji;

	/// <summary>
	/// Holds a reference to the text on the 3P bubble 
	/// </summary>
	[SerializeField]
	Text Message3PText;

	/// <summary>
	/// Holds a reference to the happy face panel
	/// </summary>
	[SerializeField]
	GameObject HappyFacePanel;

	/// <summary>
	/// Holds a reference to the dissatisfaction widget for unassigned
	/// </summary>
	[SerializeField]
	GameObject DissatisfactionUnassignedPanel;

	[SerializeField]
	GameObject NotEnoughStamina;

	[SerializeField]
	GameObject SadFace;

	#region Config

	/// <summary>
	/// Holds the time a bubble stays displayed
	/// </summary>
	[Header("Config")]
	[SerializeField]
	float BubbleDisplayTime = 3f;

	[SerializeField]
	float BubblePauseTime = 7.5f;

	#endregion

	IVisitDirectorService _visitDirectorService;

	IconSettings _iconSettings;

	void Awake()
	{
		_queue = new List<ComicsBubbleData>();

		// Starts at zero scale so nothing is visible until the first show sequence scales it up.
		transform.localScale = Vector3.zero;

		IsActive = new ReactiveProperty<ComicsBubbleType?>();
		_visitDirectorService = ServiceLocator.Instance.GetService<IVisitDirectorService>();
		_visitDirectorService.AreComicsBubblesShown.Subscribe(OnShouldShowBubble).AddTo(this);

		var settingsService = ServiceLocator.Instance.GetService<ISettingsService>();
		_iconSettings = settingsService.Load<IconSettings>();

		var buildSettings = settingsService.Load<BuildSettings>();
		// The Focuser is added only when quests are enabled in the build settings.
		if(!buildSettings.Quests) return;

		var focuser = gameObject.AddComponent<Focuser>();
		focuser.FocusWidth = 140;
		focuser.FocusHeight = 100;
	}

	void OnDestroy()
	{
		// Killing the sequence stops its completion callback from running on a destroyed object.
		if (_bubbleShowTween != null)
		{
			_bubbleShowTween.Kill();
		}
	}

	/// <summary>
	/// Removes the pause between bubbles. It only affects sequences built after this call, because
	/// the intervals are fixed when a sequence is built.
	/// </summary>
	public void SetBubbleDisplayTime(float newTime)
	{
		BubbleDisplayTime = newTime;
		BubblePauseTime = 0f;
	}

	public void ShowPreferredBubbleEquipment(GymEquipment equipment)
	{
		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.EquipmentPreferrence,
			Image = equipment.Purchasable.Image,
			Name = equipment.Name
		};

		EnqueBubbleData(data);
	}

	public void ShowDissatisfactionBubbleNoEquipment()
	{
		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.DissatisfactionNoEquipment,
			Image = _iconSettings.GetSectionSprite(SectionIconType.Equipment),
			Emoji = _iconSettings.GetEmojiSprite(EmojiType.Angry),
			TextMessage = "No equipment"
		};

		EnqueBubbleData(data);
	}

	public void ShowDissatisfactionCustomerNotAssigned()
	{
		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.DissatisfactionCustomerNotAssigned
		};

		EnqueBubbleData(data);
	}

	public void ShowDissatisfactionBubbleNoFurniture()
	{
		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.DissatisfactionNoFurniture,
			Image = _iconSettings.GetSectionSprite(SectionIconType.Furniture),
			Emoji = _iconSettings.GetEmojiSprite(EmojiType.Angry),
			TextMessage = "No furniture"
		};

		EnqueBubbleData(data);
	}

	public void ShowSatisfaction()
	{
		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.Satisfied
		};

		EnqueBubbleData(data);
	}

	public void ShowNeedRest()
	{
		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.NeedRest,
			Image = _iconSettings.GetSectionSprite(SectionIconType.Furniture),
			Emoji = _iconSettings.GetEmojiSprite(EmojiType.Tired),
			TextMessage = "I need to rest"
		};

		EnqueBubbleData(data);
	}

	public void ShowWantToTrain()
	{
		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.WantToTrain,
			Image = _iconSettings.GetSectionSprite(SectionIconType.Equipment),
			Emoji = _iconSettings.GetEmojiSprite(EmojiType.Steaming),
			TextMessage = "I want to train"
		};

		EnqueBubbleData(data);
	}

	public void ShowWantToCompete(IconType competitionIconType)
	{
		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.WantToCompete,
			Image = _iconSettings.GetIcon(competitionIconType),
			Emoji = _iconSettings.GetEmojiSprite(EmojiType.Trophy),
			TextMessage = "Let's compete!",
		};

		EnqueBubbleData(data);
	}

	public void ShowWantToTrainOn(StatName stat)
	{

		IconType icon;
		switch(stat)
		{
			case StatName.Strength:
				icon = IconType.Strength;
				break;
			case StatName.Speed:
				icon = IconType.Speed;
				break;
			case StatName.Beauty:
				icon = IconType.Beauty;
				break;
			// Any stat other than the three above falls back to the Strength icon.
			default:
				icon = IconType.Strength;
				break;
		}

		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.WrongCustomerTask,
			Image = _iconSettings.GetIcon(icon),
			Emoji = _iconSettings.GetEmojiSprite(EmojiType.Sad),
			TextMessage = "I want to train"
		};

		EnqueBubbleData(data);
	}

	public void ShowNotEnoughStamina()
	{
		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.NotEnoughStamina,
		};

		EnqueBubbleData(data);
	}

	public void ShowSadFace()
	{
		var data = new ComicsBubbleData
		{
			Type = ComicsBubbleType.SadFace,
		};

		EnqueBubbleData(data);
	}

	public IObservable<ComicsBubbleData> OnComicBubbleShown()
	{
		return _onComicBubbleShown;
	}

	/// <summary>
	/// Enques the bubble data and activates the first queue member
	/// </summary>
	/// <param name="data">Data.</param>
	void EnqueBubbleData(ComicsBubbleData data)
	{
		// Duplicates are dropped only against the last queued entry, so A,A becomes A while A,B,A
		// stays A,B,A. Equality ignores Emoji and TextMessage.
		var lastBubble = _queue.LastOrDefault();
		if(_queue.Count == 0 || (lastBubble != null && !lastBubble.Equals(data)))
		{
			_queue.Add(data);
			// Called on every add. It returns early while a sequence is running, and the next
			// bubble is then started by that sequence's callback.
			ShowBubble();
		}
	}

	/// <summary>
	/// Shows the first bubble of the queue unless one is already being shown
	/// </summary>
	void ShowBubble()
	{
		// Only one sequence runs at a time.
		if (_bubbleShowTween != null || _queue.Count == 0)
		{
			if (_bubbleShowTween == null)
				IsActive.Value = null;
			return;
		}


		var topDataEntry = _queue[0];

		DissatisfactionUnassignedPanel.SetActive(topDataEntry.Type == ComicsBubbleType.DissatisfactionCustomerNotAssigned);

		// These types share the 3P panel, which is filled from Image, TextMessage and Emoji.
		var isActiveBubbleType =
			topDataEntry.Type == ComicsBubbleType.DissatisfactionNoEquipment ||
			topDataEntry.Type == ComicsBubbleType.WantToTrain||
			topDataEntry.Type == ComicsBubbleType.DissatisfactionNoFurniture ||
			topDataEntry.Type == ComicsBubbleType.NeedRest ||
			topDataEntry.Type == ComicsBubbleType.WantToCompete || 
			topDataEntry.Type == ComicsBubbleType.WrongCustomerTask;

		Message3PPanel.SetActive(isActiveBubbleType);
		EquipmentPreferrencePanel.SetActive(topDataEntry.Type == ComicsBubbleType.EquipmentPreferrence);
		HappyFacePanel.SetActive(topDataEntry.Type == ComicsBubbleType.Satisfied);
		NotEnoughStamina.SetActive(topDataEntry.Type == ComicsBubbleType.NotEnoughStamina);
		SadFace.SetActive(topDataEntry.Type == ComicsBubbleType.SadFace);
		IsActive.Value = topDataEntry.Type;

		if (isActiveBubbleType)
		{
			Message3PImage.sprite = topDataEntry.Image;
			Message3PText.text = topDataEntry.TextMessage;
			Message3PEmoji.sprite = topDataEntry.Emoji;
		}

		if (topDataEntry.Type == ComicsBubbleType.EquipmentPreferrence)
		{
			EquipmentPreferenceImage.sprite = topDataEntry.Image;
		}

		if (topDataEntry.Type == ComicsBubbleType.DissatisfactionNoFurniture)
		{
			// Set to true here only. Nothing in this class resets it.
			_visitDirectorService.WantFurnitureBubbleAppeared.Value = true;
		}

		// One bubble takes 0.64 + BubbleDisplayTime + 0.64 + BubblePauseTime. With the defaults
		// that is 0.64 + 3 + 0.64 + 7.5 = 11.78 s before the next bubble starts.
		var sequence = DOTween.Sequence();

		sequence
			.Append(transform.DOScale(Vector3.one, 0.64f).SetEase(Ease.OutBack))
			.AppendInterval(BubbleDisplayTime)
			.Append(transform.DOScale(Vector3.zero, 0.64f).SetEase(Ease.InBack))
			.AppendInterval(BubblePauseTime)
			.AppendCallback(() =>
			{

				// The head is removed only after the whole sequence, so while it shows, an equal
				// new bubble still matches it and is dropped.
				_queue.RemoveAt(0);
				// Must be cleared before the recursive call, or ShowBubble's guard would stop the
				// next bubble.
				_bubbleShowTween = null;
				ShowBubble();
			});

		sequence.Play();

		_onComicBubbleShown.OnNext(topDataEntry);
		_bubbleShowTween = sequence;
	}

	/// <summary>
	/// Shows or hides the base object of the bubble.
	/// </summary>
	/// <param name="shouldShow"></param>
	void OnShouldShowBubble(bool shouldShow)
	{
		Base.SetActive(shouldShow);
	}

	public class ComicsBubbleData
	{
		public ComicsBubbleType Type;
		public Sprite Image;
		public string Name;

		public Sprite Emoji;
		public string TextMessage;

		/// <summary>
		/// Compares Type, Image and Name only. Two bubbles differing only in Emoji or TextMessage
		/// count as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is ComicsBubbleData) {
				var other = (ComicsBubbleData)obj;
				return other.Type == Type && other.Image == Image && other.Name == Name;
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Uses the same three fields as Equals, so equal entries hash alike.
			return (int)Type * 17 + (Image != null ? Image.GetHashCode() : 0) + (Name != null ? this.Name.GetHashCode() : 0);
		}
	}
}
