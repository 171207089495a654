/*
 * One shop card. It shows the name, icon and price, with the price coloured by whether the player
 * can afford it. It has a lock overlay that also disables the purchase button. It builds property
 * rows from prefabs chosen by property type and destroys them all together on clear. The theme,
 * icons and dot highlight service are fetched in Awake, so the price and dot setters depend on
 * Awake having run. Purchase clicks are exposed as an observable that the section controller
 * subscribes to.
 */
using System.Collections.Generic;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace ShopWidget
{
    public class ShopItemViewPresenter : BaseViewPresenter, IShopItemViewPresenter
    {
        public Text ItemDisplayName;

        /// <summary>
        /// Each get wraps the purchase button's click stream; the subscriber owns and disposes the
        /// subscription.
        /// </summary>
        public IObservable<Unit> PurchaseButtonClicked
        {
            get { return ItemPurchaseButton.OnClickAsObservable(); }
        }

        [Header("Settings")]
        [SerializeField] private GameObject BasePanel;

        [Space]
        [SerializeField] private Image ItemIcon;
        [SerializeField] private GameObject LockedOverlay;
        [SerializeField] private Text LockedText;
        [SerializeField] private Transform PropertyHolder;
        [SerializeField] private Transform Portait;

        [SerializeField] private GameObject GeneralProperty;

        [Space]

        [SerializeField] private Button ItemPurchaseButton;

        [SerializeField] private Text ItemPriceText;
        [SerializeField] private GameObject FlavorPrefab;
        [SerializeField] private GameObject GymFlavorPrefab;

        [SerializeField] private GameObject DescriptionPrefab;
        [SerializeField] private GameObject StaminaPrefab;

        /// <summary>
        /// Holds every row created by InstantiateItemProperty, including null entries for unknown
        /// types, so ClearItemProperties can destroy them all.
        /// </summary>
        private List<GameObject> _properties;

        [SerializeField] private Image CurrencyIcon;

        private ThemeSettings _theme;
        private IconSettings _iconSettings;

        [SerializeField] private Image HighlightDot;

        private IDotHighlightService _dotHighlight;

        public void Awake()
        {
            _properties = new List<GameObject>();

            var service = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            _theme = service.Load<ThemeSettings>();

            _dotHighlight = Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>();
            _iconSettings = service.Load<IconSettings>();
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetItemPriceText(string text, bool isGems, bool hasEnoughCurrency)
        {
            // isGems picks the hard-currency icon; otherwise the coins icon is shown.
            CurrencyIcon.sprite = isGems ? _iconSettings.GetIcon(IconType.HardCurrency) : _iconSettings.GetIcon(IconType.Coins);

            ItemPriceText.text = text;

            // An affordable price uses the theme's main colour and an unaffordable one the
            // negative colour.
            if (hasEnoughCurrency)
                ItemPriceText.color = _theme.MainColor1;
            else
                ItemPriceText.color = _theme.NegativeColor;

        }

        public void SetItemNameText(string text)
        {
            ItemDisplayName.text = text;
        }


        public void SetItemIcon(Sprite sprite)
        {
            ItemIcon.sprite = sprite;
        }

        /// <summary>
        /// unlockText defaults to empty, so a call without text also clears the label. The purchase
        /// button is interactable only while unlocked.
        /// </summary>
        public void SetItemLocked(bool isLocked, string unlockText = "")
        {
            LockedOverlay.SetActive(isLocked);
            LockedText.text = unlockText;
            ItemPurchaseButton.interactable = !isLocked;
        }

        public void ClearItemProperties()
        {
            foreach (var property in _properties)
            {
                Destroy(property);
            }

            // The list is cleared after destroying, so the next call starts with no tracked rows.
            _properties.Clear();
        }

        public void InstantiateItemProperty(PropertyType type, Sprite icon, string text, Color? colorization = null)
        {
            GameObject property = null;

            // CompetitionStat, DecorationType and Flavor rows go under the portrait. Description,
            // stamina and general rows go under PropertyHolder.
            switch (type)
            {
                case PropertyType.CompetitionStat:
                {
                    property = Instantiate(GymFlavorPrefab, Portait);

                    var viewPresenter = property.GetComponent<GymFlavorPropertyViewPresenter>();
                    viewPresenter.Text.text = text;
                    viewPresenter.Icon.sprite = icon;
                    break;
                }
                case PropertyType.DecorationType:
                case PropertyType.Flavor:
                    property = Instantiate(FlavorPrefab, Portait);
                    property.GetComponentInChildren<Text>().text = text;
                    break;
                case PropertyType.Description:
                    property = Instantiate(DescriptionPrefab, PropertyHolder);
                    property.GetComponentInChildren<Text>().text = text;
                    break;
                case PropertyType.StaminaRestored:
                case PropertyType.StaminaSpent:
                {
                    property = Instantiate(StaminaPrefab, PropertyHolder);

                    var viewPresenter = property.GetComponent<ShopPropertyStaminaViewPresenter>();
                    viewPresenter.SetText(text);
                    // The cast needs colorization to hold a value. FormatStaminaProperty passes
                    // the stamina tier colour.
                    viewPresenter.SetColor((Color) colorization);
                    break;
                }

                case PropertyType.CoinsEarned:
                case PropertyType.DecorationBonus:
                case PropertyType.UsageTime:
                case PropertyType.RetentionPercent:
                case PropertyType.DecorationRadius:
                {
                    property = Instantiate(GeneralProperty, PropertyHolder);

                    var viewPresenter = property.GetComponent<ShopPropertyViewPresenter>();
                    // Without colorization the icon gets white, which leaves the sprite untinted.
                    viewPresenter.SetIcon(icon, colorization.HasValue ? colorization.Value : Color.white);
                    viewPresenter.SetText(text);
                    break;
                }

                default:
                    // An unknown type creates nothing; property stays null and is still added to
                    // the list.
                    Debug.LogError("Nonexistent property type: " + type + " Adding null property to list");
                    break;
            }

            _properties.Add(property);
        }

        public void Activate(bool activate)
        {
            BasePanel.SetActive(activate);
        }

        public void SetHighlightDot(DotHighlightState state)
        {
            // The shared highlight service decides how the dot looks for the given state.
            _dotHighlight.SetHighlight(HighlightDot, state);
        }
    }
}
