/*
 * Holds the name, sex and visual data of the character being edited, and reports them to listeners
 * through OnVisualChanged and OnDone. The state comes either from SetTemplate or from the
 * randomize button. The constructor wires the view's randomize and accept buttons. Accept refuses
 * an empty name; otherwise it publishes the current state and then signals completion. Both
 * SetTemplate and ResetAll overwrite the fields before calling SubscribeToViewPresenter. ResetAll
 * also clears _disposables first, and view destruction clears it too.
 */
using UniRx;
using DialogBox;

namespace CharacterEditor
{
	public partial class CharacterEditorController
	{
		private string _name;
		private CustomerSex _sex;
		private CharacterVisualData _visualData;
		private ICharacterEditorViewPresenter _viewPresenter;
		private INameService _nameService;
		private CharacterCustomizationSettings _settings;
		private readonly Subject<CharacterNameSexAndVisual> _onChangedSubject;
		private readonly Subject<Unit> _onDoneSubject;
		private readonly CompositeDisposable _disposables;

		public CharacterEditorController(ICharacterEditorViewPresenter viewPresenter)
		{
			_onChangedSubject = new Subject<CharacterNameSexAndVisual>();
			_onDoneSubject = new Subject<Unit>();
			_disposables = new CompositeDisposable();
			_nameService = Singleton<ServiceLocator>.Instance.GetService<INameService>();
			var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
			_settings = settingsService.Load<CharacterCustomizationSettings>();
			_viewPresenter = viewPresenter;

			_viewPresenter.OnRandomizeButtonClicked().Subscribe(_ => ResetAll())
							.AddTo(_viewPresenter);
			_viewPresenter.OnAcceptButtonClicked().Subscribe(_ => {
													// A null or empty name stops the accept. A message
													// box is shown and neither OnVisualChanged nor
													// OnDone fires.
													if (string.IsNullOrEmpty(_name))
													{
														var service = 
															Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>();
														service.ShowMessageBox("NO NAME", "Please, input name for your regular.");
														return;
													}
													// The state is emitted before the done signal, so an
													// OnDone listener runs after the final values have
													// already been pushed.
													PushCharacterVisualChanges();
													_onDoneSubject.OnNext(Unit.Default);
												})
							.AddTo(_viewPresenter);
			// This subscription is not added to any disposable.
			_viewPresenter.OnDestroyAsObservable().Subscribe(_ => _disposables.Clear());
		}

		public IObservable<CharacterNameSexAndVisual> OnVisualChanged { get { return _onChangedSubject; } }

		public IObservable<Unit> OnDone { get { return _onDoneSubject; } }

		public void SetTemplate(CharacterNameSexAndVisual template)
		{
			_name = template.Name;
			_sex = template.Sex;
			_visualData = template.VisualData;
			SubscribeToViewPresenter();
		}

		private void PushCharacterVisualChanges()
		{
			_onChangedSubject.OnNext(new CharacterNameSexAndVisual(_name, _sex, _visualData));
		}

		private void ResetAll()
		{
			_disposables.Clear();

			var cloudLoadSaveService = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>();
			var retiredNames = cloudLoadSaveService.GetPlayerData().SaveGame.RegularShopControllerState.RetiredRegularNames;
			var newName = string.Empty;
			// Draws names until one is not in the saved retired list. The loop ends only once the
			// generator yields such a name.
			do
				newName = _nameService.GenerateName(_sex);
			while(retiredNames.Contains(newName));

			_nameService.ReserveName(newName);
			_name = newName;

			// _sex is left unchanged, so randomizing keeps the current sex.
			_visualData = CharacterVisualData.GenerateNewCharacterVisualData(true, _sex, false);
			SubscribeToViewPresenter();
		}
	}
}
