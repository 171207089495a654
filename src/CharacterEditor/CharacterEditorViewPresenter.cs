/*
 * Unity view for the character editor that holds no state of its own. Each left/right button pair,
 * plus the randomize and accept buttons, is exposed as a UniRx click observable. The name field is
 * exposed as a stream of text changes. The only outputs it drives are the name text, the beard
 * object's visibility and which section panel is active. The controller subscribes to these
 * streams and decides what each click changes.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace CharacterEditor
{
	public class CharacterEditorViewPresenter : BaseViewPresenter, ICharacterEditorViewPresenter
	{
		/// <summary>
		/// Section panels, of which SetVisibleSection leaves at most one active.
		/// </summary>
		[SerializeField]
		private GameObject[] Sections;
		[SerializeField]
		private Button SectionRightButton;
		[SerializeField]
		private Button SectionLeftButton;

		[SerializeField]
		private InputField NameInputField;
		[SerializeField]
		private Button SexRightButton;
		[SerializeField]
		private Button SexLeftButton;
		[SerializeField]
		private Button BodyShapeRightButton;
		[SerializeField]
		private Button BodyShapeLeftButton;
		[SerializeField]
		private Button SkinColorRightButton;
		[SerializeField]
		private Button SkinColorLeftButton;
		[SerializeField]
		private Button HairRightButton;
		[SerializeField]
		private Button HairLeftButton;
		[SerializeField]
		private Button FaceRightButton;
		[SerializeField]
		private Button FaceLeftButton;
		/// <summary>
		/// Whole object switched on or off by SetBeardEnabled.
		/// </summary>
		[SerializeField]
		private GameObject BeardBase;
		[SerializeField]
		private Button BeardRightButton;
		[SerializeField]
		private Button BeardLeftButton;
		[SerializeField]
		private Button HairColorRightButton;
		[SerializeField]
		private Button HairColorLeftButton;
		[SerializeField]
		private Button ClothesColorRightButton;
		[SerializeField]
		private Button ClothesColorLeftButton;
		[SerializeField]
		private Button ClothesTypeRightButton;
		[SerializeField]
		private Button ClothesTypeLeftButton;

		[SerializeField]
		private Button RandomizeButton;
		[SerializeField]
		private Button AcceptButton;

		/// <summary>
		/// Activates only the panel whose position equals index. With three panels and index 1, the
		/// result is off, on, off. An index outside 0 to Length-1, such as -1, hides every panel.
		/// </summary>
		public void SetVisibleSection(int index)
		{
			for (int i = 0; i < Sections.Length; i++)
			{
				Sections[i].SetActive(i == index);
			}
		}

		/// <summary>
		/// Panel count, so valid section indices run from 0 to SectionCount-1.
		/// </summary>
		public int SectionCount => Sections.Length;

		/// <summary>
		/// Each call wraps the button's onClick in a new observable. The subscriber owns the
		/// subscription and must dispose of it. All the click accessors below follow this pattern.
		/// </summary>
		public IObservable<Unit> OnSectionRightButtonClicked()
		{
			return SectionRightButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnSectionLeftButtonClicked()
		{
			return SectionLeftButton.OnClickAsObservable();
		}

		/// <summary>
		/// Assigning InputField.text raises onValueChanged when the text differs, so OnNameChanged
		/// subscribers also see names set from code.
		/// </summary>
		public void SetName(string name)
		{
			NameInputField.text = name;
		}

		/// <summary>
		/// UniRx emits the field's current text as soon as a subscriber attaches, and then emits
		/// each later change.
		/// </summary>
		public IObservable<string> OnNameChanged()
		{
			return NameInputField.OnValueChangedAsObservable();
		}

		public IObservable<Unit> OnSexRightButtonClicked()
		{
			return SexRightButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnSexLeftButtonClicked()
		{
			return SexLeftButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnBodyShapeRightButtonClicked()
		{
			return BodyShapeRightButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnBodyShapeLeftButtonClicked()
		{
			return BodyShapeLeftButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnSkinColorRightButtonClicked()
		{
			return SkinColorRightButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnSkinColorLeftButtonClicked()
		{
			return SkinColorLeftButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnHairRightButtonClicked()
		{
			return HairRightButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnHairLeftButtonClicked()
		{
			return HairLeftButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnFaceRightButtonClicked()
		{
			return FaceRightButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnFaceLeftButtonClicked()
		{
			return FaceLeftButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnBeardRightButtonClicked()
		{
			return BeardRightButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnBeardLeftButtonClicked()
		{
			return BeardLeftButton.OnClickAsObservable();
		}

		/// <summary>
		/// Toggles the beard object as a whole, together with anything parented under it.
		/// </summary>
		public void SetBeardEnabled(bool enable)
		{
			BeardBase.SetActive(enable);
		}

		public IObservable<Unit> OnHairColorRightButtonClicked()
		{
			return HairColorRightButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnHairColorLeftButtonClicked()
		{
			return HairColorLeftButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnClothesColorRightButtonClicked()
		{
			return ClothesColorRightButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnClothesColorLeftButtonClicked()
		{
			return ClothesColorLeftButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnClothesTypeRightButtonClicked()
		{
			return ClothesTypeRightButton.OnClickAsObservable();
		}

		public IObservable<Unit> OnClothesTypeLeftButtonClicked()
		{
			return ClothesTypeLeftButton.OnClickAsObservable();
		}

		/// <summary>
		/// Consumed by the controller constructor, which regenerates name and visuals on each
		/// click.
		/// </summary>
		public IObservable<Unit> OnRandomizeButtonClicked()
		{
			return RandomizeButton.OnClickAsObservable();
		}

		/// <summary>
		/// Consumed by the controller constructor, which checks the name before finishing.
		/// </summary>
		public IObservable<Unit> OnAcceptButtonClicked()
		{
			return AcceptButton.OnClickAsObservable();
		}
	}
}
