/*
 * Runs a character editor as a separate scene mode and registers itself with the service locator.
 * Open spawns a male and a female model under ModelPlace, hides the listed cameras and the HUD,
 * shows the editor's own camera and canvas, and hands a template to the controller. The returned
 * observable maps the controller's done signal to the last look received, after removing the
 * models and restoring the cameras and HUD. Start must run before Open, since Open uses the
 * settings and window status it loads.
 */
using MVC;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CharacterEditor
{
    public class CharacterEditor : MonoBehaviour, ICharacterEditor
    {
        [SerializeField] private Camera[] CamerasToDisable;
        [SerializeField] private GameObject Camera;
        [SerializeField] private GameObject Canvas;
        [SerializeField] private Transform ModelPlace;
        [SerializeField] private CharacterEditorViewPresenter ViewPresenter;

        private VisitDirectorSettings _visitDirectorSettings;
        private CharacterNameSexAndVisual _charNameSexVisual;
        private GameObject _maleModel;
        private GameObject _femaleModel;
        private CharacterEditorController _controller;
        private ReactiveProperty<bool> _isOpen;

        private void Awake()
        {
            ServiceLocator.Instance.RegisterService(this, 0);
            // This hides the editor camera and canvas and shows the HUD; _isOpen is still null
            // here, so the window status is left alone.
            EnableDisableEditor(false);
        }

        private void Start()
        {
            _visitDirectorSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<VisitDirectorSettings>();
            _isOpen = ServiceLocator.Instance.GetService<IWindowService>().GetWindowStatus(WindowType.CharacterEditor);

            _controller = new CharacterEditorController(ViewPresenter);
            // Every change of the look is shown on the models at once.
            _controller.OnVisualChanged.Subscribe(charNameSexVisual =>
            {
                _charNameSexVisual = charNameSexVisual;
                UpdateModelsWithVisual();
            }).AddTo(this);
        }

        private void OnDestroy()
        {
            ServiceLocator.Instance.UnregisterService(this);
        }

        public IObservable<CharacterNameSexAndVisual> Open(CharacterNameSexAndVisual template)
        {
            // Both models are created on every Open, and UpdateModelsWithVisual shows the one
            // matching the chosen sex.
            _maleModel   = Object.Instantiate(_visitDirectorSettings.MaleModel, ModelPlace);
            _femaleModel = Object.Instantiate(_visitDirectorSettings.FemaleModel, ModelPlace);

            _maleModel.xSetLayerRecursively(LayerMask.NameToLayer("PortaitShoot"));
            _femaleModel.xSetLayerRecursively(LayerMask.NameToLayer("PortaitShoot"));

            foreach (Camera cam in CamerasToDisable)
            {
                // Null cameras are skipped here and in CleanUp.
                if (cam)
                    cam.gameObject.SetActive(false);
            }

            // EnableDisableEditor, called next, writes the same value to this property whenever it
            // is non-null.
            _isOpen.Value = true;
            EnableDisableEditor(true);

            _controller.SetTemplate(template);

            // Nothing in this Select runs unless the caller subscribes. For each subscriber, every
            // done signal runs CleanUp and yields the latest look.
            return _controller.OnDone.Select(_ =>
            {
                CleanUp();
                return _charNameSexVisual;
            });
        }

        private void CleanUp()
        {
            Object.Destroy(_maleModel);
            Object.Destroy(_femaleModel);

            foreach (Camera cam in CamerasToDisable)
            {
                if (cam)
                    cam.gameObject.SetActive(true);
            }

            Canvas.SetActive(false);
            EnableDisableEditor(false);
        }

        private void EnableDisableEditor(bool enable)
        {
            Camera.SetActive(enable);
            Canvas.SetActive(enable);
            UIPositioner.HUDCanvas.gameObject.SetActive(!enable);

            // Awake calls this before Start assigns _isOpen, so the null check is required.
            if (_isOpen != null)
                _isOpen.Value = enable;
        }

        /// <summary>
        /// Called from the OnVisualChanged subscription, so it needs Open to have created the
        /// models. Both models get the same visual data, each customized for its own sex.
        /// </summary>
        private void UpdateModelsWithVisual()
        {
            _maleModel.GetComponent<CharacterCustomization>().Customize(_charNameSexVisual.VisualData, CustomerSex.Male);
            _femaleModel.GetComponent<CharacterCustomization>().Customize(_charNameSexVisual.VisualData, CustomerSex.Female);

            _maleModel.SetActive(_charNameSexVisual.Sex == CustomerSex.Male);
            _femaleModel.SetActive(_charNameSexVisual.Sex == CustomerSex.Female);
        }
    }
}
