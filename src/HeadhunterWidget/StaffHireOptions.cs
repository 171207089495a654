/*
 * Serializable data for one staff card: type, sex, name, star level, value, contract costs and
 * look. The portrait is not serialized to JSON; it is requested from the photo studio service on
 * each read.
 */
using Newtonsoft.Json;
using UniRx;
using UnityEngine;

namespace HeadhunterWidget
{
    [System.Serializable]
    public class StaffHireOptions
    {
        public StaffType Type;
        public CustomerSex Sex;
        public string Name;
        public int StarLevel;
        public int Value;
        public CharacterVisualData CharacterVisualData;
        [JsonIgnore] public IObservable<Sprite> Portrait => PhotoStudioService.GetSpriteFor(CharacterVisualData, Sex, Name);
        public int[] ContractCosts;

        /// <summary>
        /// Resolved from the service locator on first use and cached in the private field.
        /// </summary>
        private IPhotoStudioService PhotoStudioService
        {
            get
            {
                if (_photoStudioService == null)
                {
                    _photoStudioService = ServiceLocator.Instance.GetService<IPhotoStudioService>();
                }
                return _photoStudioService;
            }
        }
        
        private IPhotoStudioService _photoStudioService;
    }
}
