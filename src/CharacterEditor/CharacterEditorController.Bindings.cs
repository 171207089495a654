using System;
using UniRx;
using UnityEngine;

namespace CharacterEditor
{
	/// <summary>
	/// The binding half of the controller: every arrow button steps one option of the look through
	/// the values the customization settings allow, wrapping at both ends, and publishes the result.
	/// </summary>
	public partial class CharacterEditorController
	{
		private int _section;

		private void SubscribeToViewPresenter()
		{
			_viewPresenter.SetName(_name);
			_viewPresenter.SetBeardEnabled(_sex == CustomerSex.Male);
			_viewPresenter.SetVisibleSection(_section);
			PushCharacterVisualChanges();

			Bind(_viewPresenter.OnSectionRightButtonClicked(), _viewPresenter.OnSectionLeftButtonClicked(), step =>
			{
				_section = Wrap(_section + step, _viewPresenter.SectionCount);
				_viewPresenter.SetVisibleSection(_section);
			});
			_viewPresenter.OnNameChanged().Subscribe(name => _name = name).AddTo(_disposables);

			Bind(_viewPresenter.OnSexRightButtonClicked(), _viewPresenter.OnSexLeftButtonClicked(), step =>
			{
				_sex = _sex == CustomerSex.Male ? CustomerSex.Female : CustomerSex.Male;
				_viewPresenter.SetBeardEnabled(_sex == CustomerSex.Male);
				SetOutfit(0);
			});
			Bind(_viewPresenter.OnBodyShapeRightButtonClicked(), _viewPresenter.OnBodyShapeLeftButtonClicked(), step =>
				_visualData.BodyShape = (BodyShapes)Wrap((int)_visualData.BodyShape + step, Enum.GetValues(typeof(BodyShapes)).Length));
			Bind(_viewPresenter.OnSkinColorRightButtonClicked(), _viewPresenter.OnSkinColorLeftButtonClicked(), step =>
				_visualData.SkinValue = _settings.SkinColors[Wrap(Array.IndexOf(_settings.SkinColors, _visualData.SkinValue) + step, _settings.SkinColors.Length)]);
			Bind(_viewPresenter.OnHairRightButtonClicked(), _viewPresenter.OnHairLeftButtonClicked(), step =>
				_visualData.HairIndex = Wrap(_visualData.HairIndex + step, _settings.FaceBeardsHairCount));
			Bind(_viewPresenter.OnFaceRightButtonClicked(), _viewPresenter.OnFaceLeftButtonClicked(), step =>
				_visualData.FaceIndex = Wrap(_visualData.FaceIndex + step, _settings.FaceBeardsHairCount));
			// -1 is the beardless choice, before the beards 0 .. FaceBeardsHairCount-1.
			Bind(_viewPresenter.OnBeardRightButtonClicked(), _viewPresenter.OnBeardLeftButtonClicked(), step =>
				_visualData.BeardIndex = Wrap(Math.Max(_visualData.BeardIndex, -1) + 1 + step, _settings.FaceBeardsHairCount + 1) - 1);
			Bind(_viewPresenter.OnHairColorRightButtonClicked(), _viewPresenter.OnHairColorLeftButtonClicked(), step =>
				_visualData.HairColor = _settings.HairColors[Wrap(Array.IndexOf(_settings.HairColors, _visualData.HairColor) + step, _settings.HairColors.Length)]);
			Bind(_viewPresenter.OnClothesColorRightButtonClicked(), _viewPresenter.OnClothesColorLeftButtonClicked(), step =>
				_visualData.ClothesColor = _settings.RegularClothesColor[Wrap(Array.IndexOf(_settings.RegularClothesColor, _visualData.ClothesColor) + step, _settings.RegularClothesColor.Length)]);
			// Each sex has two regular outfits.
			Bind(_viewPresenter.OnClothesTypeRightButtonClicked(), _viewPresenter.OnClothesTypeLeftButtonClicked(), step =>
				SetOutfit(Wrap(OutfitIndex() + step, 2)));
		}

		private void Bind(IObservable<Unit> right, IObservable<Unit> left, Action<int> change)
		{
			right.Subscribe(_ => { change(1); PushCharacterVisualChanges(); }).AddTo(_disposables);
			left.Subscribe(_ => { change(-1); PushCharacterVisualChanges(); }).AddTo(_disposables);
		}

		private int OutfitIndex()
		{
			return _visualData.HoodyOutfit || _visualData.LongSleevesOutfit ? 1 : 0;
		}

		private void SetOutfit(int index)
		{
			bool male = _sex == CustomerSex.Male;
			_visualData.GlovesOutfit = male && index == 0;
			_visualData.HoodyOutfit = male && index == 1;
			_visualData.SportyOutfit = !male && index == 0;
			_visualData.LongSleevesOutfit = !male && index == 1;
		}

		/// <summary>
		/// Index moved into 0 .. count-1 (a value not found, -1, steps to the first or last entry).
		/// </summary>
		private static int Wrap(int index, int count)
		{
			if (count <= 0)
				return 0;
			return ((index % count) + count) % count;
		}
	}
}
