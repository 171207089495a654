/*
 * Plays one-shot and pooled particle effects and registers itself with the service locator in
 * Awake. Marker, use and dust effects are placed straight at a world position. Collect trails are
 * drawn by a separate VFX camera on a plane in front of it, so a world point goes to the screen
 * through the main camera and then back onto that plane. Each trail comes from a per-effect queue,
 * is tweened toward a UI target, and returns to its queue on arrival. Start converts the UI
 * targets to plane positions once, after the settings and main camera are available.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class VFXService : MonoBehaviour, IVFXService, IService {
    [SerializeField] private Camera VfxCamera;
    [Header("Particle Systems")]
    [SerializeField] private ParticleSystem[] RewardConfetti;

    [SerializeField] private ParticleSystem[] AscensionConfetti;
    [SerializeField] private ParticleSystem DustOnPlacement;

    [Header("Collecting")]
    [SerializeField] private RectTransform  CoinTarget;
    [SerializeField] private Transform      CoinTrailsContainer;
    [SerializeField] private GameObject     CoinTrailPrefab;
    [SerializeField] private RectTransform  XpTarget;
    [SerializeField] private Transform      XpTrailsContainer;
    [SerializeField] private GameObject     XpTrailPrefab;

    [Header("Regular VFX")]
    [SerializeField] private ParticleSystem GoToVfx;
    [SerializeField] private ParticleSystem UseEntityVfx;
    
    private VFXSettings          _vFXSettings;

    private Plane                _plane;
    private Camera               _mainCamera;
    private Vector3              _targetCoinPos;
    private Vector3              _targetCrownPos;
    private Vector3              _targetXpPos;

    private readonly Queue<ParticleSystem> _coinTrailCache = new Queue<ParticleSystem>();
    private readonly Queue<ParticleSystem> _xpTrailCache = new Queue<ParticleSystem>();
    private readonly Queue<ParticleSystem> _crownTrailCache = new Queue<ParticleSystem>();

    private void Awake() {
        Singleton<ServiceLocator>.Instance.RegisterService(this);
        // Plane facing the VFX camera, passing through the point five units from the world origin
        // along the camera's forward direction; trails are placed on it.
        _plane = new Plane(-VfxCamera.transform.forward,VfxCamera.transform.forward * 5f);
    }

    private void Start() {
        _vFXSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<VFXSettings>();
        _mainCamera = Singleton<ServiceLocator>.Instance.GetService<IInputReceiver>().GetCamera();
        // Computed once from the UI layout and reused by every later collect effect.
        _targetCoinPos = RectTransformToParticlePosition(CoinTarget);
        _targetXpPos = RectTransformToParticlePosition(XpTarget);
    }

    public void Play(VFX effect, Vector3 worldPos = default) {
        if (effect == VFX.GoTo) {
            // The marker sits just above the ground, at y 0.1, whatever height was clicked.
            var clickPos = new Vector3(worldPos.x, 0.1f, worldPos.z);
            // Clearing before moving keeps particles from an earlier click from lingering at the
            // old spot.
            GoToVfx.Clear();
            GoToVfx.transform.position = clickPos;
            GoToVfx.Play();
        }
        else if (effect == VFX.UseEntity) {
            UseEntityVfx.Clear();
            UseEntityVfx.transform.position = worldPos + new Vector3(0,0.1f, 0);
            UseEntityVfx.Play();
        }
        else if (effect == VFX.RewardConfetti) {
            // Each confetti system plays where it was placed in the scene; worldPos is not used.
            for (int i = 0; i < RewardConfetti.Length; i++) {
                RewardConfetti[i].Play();
            }
        }
        else if (effect == VFX.AscensionConfetti) {
            for (int i = 0; i < AscensionConfetti.Length; i++) {
                AscensionConfetti[i].Play();
            }
        }
        else if (effect == VFX.CoinCollect) {
            DoCollectEffect(_coinTrailCache, effect, worldPos);
        }
        else if (effect == VFX.XpCollect) {
            DoCollectEffect(_xpTrailCache, effect, worldPos);
        }
        else if (effect == VFX.CrownCollect) {
            DoCollectEffect(_crownTrailCache, effect, worldPos);
        }
        else if (effect == VFX.DustOnPlacement) {
            DustOnPlacement.Play();
            DustOnPlacement.transform.position = worldPos;
        }
    }
    
    /// <summary>
    /// Takes the UI element's screen position and casts it onto the VFX plane, giving the world
    /// point that the VFX camera draws over that element.
    /// </summary>
    private Vector3 RectTransformToParticlePosition(RectTransform rectTransform) {
        var pos = UIPositioner.GetRectTransformPositionAndSize(rectTransform).ScreenPos;
        return VfxCamera.GetPointOnPlaneFromScreenPoint(_plane, pos);
    }

    private void DoCollectEffect(Queue<ParticleSystem> cache, VFX effect, Vector3 worldPos) {
        var trail = GetFreeParticleSystem(cache, effect);
        var target = Vector3.zero; 
        
        if (effect == VFX.CoinCollect) {
            target = _targetCoinPos;
        }
        
        else if (effect == VFX.XpCollect) {
            target = _targetXpPos;
        }

        else {
            target = _targetCrownPos;
        }

        // World point to screen through the main camera, then back onto the VFX plane, so the
        // trail appears over the object even though a different camera renders it.
        var placementScreenPos = _mainCamera.WorldToScreenPoint(worldPos);
        trail.transform.position = VfxCamera.GetPointOnPlaneFromScreenPoint(_plane, placementScreenPos);
        // The first child is switched on only while the trail flies and off again when it arrives.
        trail.transform.GetChild(0).gameObject.SetActive(true);

        trail.Play();

        // SetSpeedBased makes the settings value a speed rather than a duration, so longer flights
        // take longer. SetUpdate(true) runs the tween on unscaled time, so it still moves when
        // timeScale is zero. On completion the trail goes back to the queue it was taken from.
        trail.transform.DOMove(target, _vFXSettings.CollectEffectSpeed).SetSpeedBased().SetUpdate(true).OnComplete(() => {
            trail.Stop();
            trail.transform.GetChild(0).gameObject.SetActive(false);
            cache.Enqueue(trail);
        });
    }

    /// <summary>
    /// Builds a new instance only when the queue is empty, enqueuing it and dequeuing it at once;
    /// the caller holds the trail out of the queue until its tween returns it.
    /// </summary>
    private ParticleSystem GetFreeParticleSystem(Queue<ParticleSystem> cache, VFX effect) {
        if (cache.Count == 0) {
            GameObject prefab = null;
            Transform container = null;
            
            if (effect == VFX.CoinCollect) {
                prefab = CoinTrailPrefab;
                container = CoinTrailsContainer;
            }
            
            else if (effect == VFX.XpCollect) {
                prefab = XpTrailPrefab;
                container = XpTrailsContainer;
            }

            var trailObj = Instantiate(prefab, container);
            var trail = trailObj.GetComponent<ParticleSystem>();
            cache.Enqueue(trail);
        }

        return cache.Dequeue();
    }
}
