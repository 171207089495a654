/*
 * Holds the gym's profile: a name that is saved through State, plus appearance properties that
 * live only at runtime. Init binds State to the save data. When the saved name is empty, Init asks
 * the backend for the account's display name and sets the gym name from it. GymName reads through
 * the saved state, so it is usable only after Init.
 */
using System;
using UniRx;
using UnityEngine;
using Cloud;

public class GymProfileService : IGymProfileService, IService, IInitializable {

    /// <summary>
    /// Only the name is part of the saved state; the appearance properties below are not stored in
    /// it.
    /// </summary>
    [Serializable]
    public class State {
        public State() {
            GymName = new ReactiveProperty<string>();
        }

        public ReactiveProperty<string> GymName { get; private set; }
    }

    public ReactiveProperty<string> GymName => _state.GymName;
    public ReactiveProperty<Sprite> GymPortrait { get; private set; }
    public ReactiveProperty<RegularStats> GymStats { get; private set; }
    public ReactiveProperty<CustomerSex> GymCustomerSex { get; private set; }
    public ReactiveProperty<int> GymVipLevel { get; private set; }
    public ReactiveProperty<float> GymSkinColor { get; private set; }
    public ReactiveProperty<Color> GymHairColor { get; private set; }
    public ReactiveProperty<int> GymHairStyle { get; private set; }
    public ReactiveProperty<int> GymGlasses { get; private set; }
    public ReactiveProperty<int> GymHat { get; private set; }
    public ReactiveProperty<Color> GymOutfit { get; private set; }
    public ReactiveProperty<int> GymScar { get; private set; }
    public ReactiveProperty<int> GymEyebrows { get; private set; }

    private State _state;

    /// <summary>
    /// The appearance properties start at their type defaults.
    /// </summary>
    public GymProfileService() {
        GymPortrait = new ReactiveProperty<Sprite>();
        GymStats = new ReactiveProperty<RegularStats>();
        GymCustomerSex = new ReactiveProperty<CustomerSex>();
        GymVipLevel = new ReactiveProperty<int>();
        GymSkinColor = new ReactiveProperty<float>();
        GymHairColor = new ReactiveProperty<Color>();
        GymHairStyle = new ReactiveProperty<int>();
        GymGlasses = new ReactiveProperty<int>();
        GymHat = new ReactiveProperty<int>();
        GymOutfit = new ReactiveProperty<Color>();
        GymScar = new ReactiveProperty<int>();
        GymEyebrows = new ReactiveProperty<int>();
    }

    public void Init() {
        ICloudLoadSaveService loadSave = ServiceLocator.Instance.GetService<ICloudLoadSaveService>();
        _state = loadSave.GetPlayerData().SaveGame.GymProfileState;
        // The backend request is asynchronous, so GymName stays empty until the reply arrives.
        if (string.IsNullOrEmpty(GymName.Value)) {
            GetAccountDetailsRequest getAccountDetails = loadSave.GetRequest<GetAccountDetailsRequest>();

            getAccountDetails.Execute()
                .Take(1)
                .Subscribe(a =>
                {
                    // The check is case-insensitive. A display name containing "guest" gets the
                    // localized default name; any other name is upper-cased and gets the localized
                    // suffix.
                    bool isGuestLogin = getAccountDetails.DisplayName.ToLower().Contains("guest");
                    if (isGuestLogin)
                        GymName.Value = LocalizationKeyNames.DefaultGymName.Localize();
                    else
                        GymName.Value = string.Concat(getAccountDetails.DisplayName.ToUpper(), LocalizationKeyNames.GymSuffix.Localize());
                });

        }
    }
}
