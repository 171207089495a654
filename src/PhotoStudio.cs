/*
 * Turns character looks into portrait sprites off screen. GetSpriteFor queues a request and
 * returns a Subject that emits the sprite later. Start points the camera at a 328x300 render
 * texture and creates male and female models on the portrait layer, with their Animators removed.
 * Each frame, Update dresses the model for the first queued request. OnPostRender then runs after
 * the camera has drawn that model: it copies the texture into a sprite, removes the request and
 * emits the sprite. Requests are processed one per frame, in order, starting five frames after
 * Start.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// The appearance of the characters is changed
/// only here before the final render.
/// </summary>
public class PhotoStudio : MonoBehaviour, IPhotoStudioService
{
	[SerializeField] private Camera Camera;
    [SerializeField] private Transform ModelPlace;

    const int WIDTH = 328;
	const int HEIGHT = 300;

	GameObject _male, _female;
	/// <summary>
	/// OnPostRender does nothing before this frame. Start sets it to the current frame plus 5.
	/// </summary>
	int _renderAfterFrame;


	class PhotoRequest
	{
		public string Name { get;  set; }
		public CustomerSex Sex { get;  set; }
		public CharacterVisualData CharacterVisualData { get;  set; }
	}

	/// <summary>
	/// First-in, first-out queue. Update and OnPostRender both work on element 0.
	/// </summary>
	List<Tuple<PhotoRequest, Subject<Sprite>>> _toRender;


	private void Awake()
	{
        Singleton<ServiceLocator>.Instance.RegisterService(this);
        _toRender = new List<Tuple<PhotoRequest, Subject<Sprite>>>();
    }

	void Start()
	{
		_renderAfterFrame = Time.frameCount + 5;

		var settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<VisitDirectorSettings>();

		RenderTexture tex = new RenderTexture(WIDTH, HEIGHT, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		tex.dimension = UnityEngine.Rendering.TextureDimension.Tex2D;

		_male = Instantiate(settings.MaleModel, ModelPlace);
		_male.xSetLayerRecursively(LayerMask.NameToLayer("PortaitShoot"));
		Destroy(_male.GetComponent<Animator>());

		_female = Instantiate(settings.FemaleModel, ModelPlace);
		_female.xSetLayerRecursively(LayerMask.NameToLayer("PortaitShoot"));
		Destroy(_female.GetComponent<Animator>());

		Camera.targetTexture = tex;

		// ReadPixels in OnPostRender copies from the active render texture, so this must stay
		// pointed at the camera target.
		RenderTexture.active = tex;
	}

	public IObservable<Sprite> GetSpriteFor(CharacterVisualData characterVisualData, CustomerSex customerSex, string name)
	{
		var request = new PhotoRequest
		{
			Name = name,
			Sex = customerSex,
			CharacterVisualData = characterVisualData
		};

		// Requests are matched by name only. A second request for a queued name returns the same
		// Subject, even if its sex or looks differ.
		for (int i = 0; i < _toRender.Count; i++)
		{
			if (_toRender[i].Item1.Name == request.Name)
			{
                return _toRender[i].Item2;
            }
		}

        // A plain Subject does not replay. A subscriber added after the sprite is emitted receives
        // nothing, and OnCompleted is never sent.
        var result = new Subject<Sprite>();
		_toRender.Add(new Tuple<PhotoRequest, Subject<Sprite>>(request, result));

        Debug.LogFormat("#PhotoStudio# Requesting portrait {0}", name);

		return result;
	}

	private void Update()
	{
		if (_toRender.Count == 0)
		{
            return;
        }

        var tpl = _toRender[0];
		var request = tpl.Item1;

		// Exactly one model is visible to the camera for each request.
		_male.SetActive(request.Sex == CustomerSex.Male);
		_female.SetActive(request.Sex == CustomerSex.Female);

		var modelGo = request.Sex == CustomerSex.Male ? _male : _female;
		modelGo.GetComponent<CharacterCustomization>().Customize(request.CharacterVisualData, request.Sex);
	}

	void OnPostRender()
	{
		if (_toRender.Count == 0 || _renderAfterFrame > Time.frameCount)
		{
			return;
		}

		var tpl = _toRender[0];
		// The request leaves the queue before the sprite is emitted, so a new request for the same
		// name queues a fresh render.
		_toRender.RemoveAt(0);

		var request = tpl.Item1;
		var subject = tpl.Item2;

		Texture2D tex = new Texture2D(WIDTH, HEIGHT, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0, 0, WIDTH, HEIGHT), 0, 0);
		tex.Apply();

		// A zero pivot places the sprite's origin at its bottom-left corner.
		Sprite sprite = Sprite.Create(tex, new Rect(0, 0, WIDTH, HEIGHT), Vector2.zero);

		Debug.LogFormat("#PhotoStudio# Rendering {0}", request.Name);

		subject.OnNext(sprite);
	}
}
