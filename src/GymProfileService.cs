using System;
using UniRx;
using UnityEngine;
using Cloud;

public class GymProfileService : IGymProfileService, IService, IInitializable {

    [Serializable]
    public class State {
        public State() {
            GymName = new ReactiveProperty<string>();
        }

        public ReactiveProperty<string> GymName { get; private set; }
    }

    public ReactiveProperty<string> GymName => _state.GymName;
    public ReactiveProperty<Sprite> GymPortrait { get; private set; }

    private State _state;

    public GymProfileService() {
        GymPortrait = new ReactiveProperty<Sprite>();
    }

    public void Init() {
        ICloudLoadSaveService loadSave = ServiceLocator.Instance.GetService<ICloudLoadSaveService>();
        _state = loadSave.GetPlayerData().SaveGame.GymProfileState;
        // Only a missing name is filled in, so a saved name is kept.
        if (string.IsNullOrEmpty(GymName.Value)) {
            GetAccountDetailsRequest getAccountDetails = loadSave.GetRequest<GetAccountDetailsRequest>();

            getAccountDetails.Execute()
                .Take(1)
                .Subscribe(a =>
                {
                    // Display names containing "guest" are treated as guest logins and get the
                    // localized default name. Other names are upper-cased with the localized
                    // suffix appended.
                    bool isGuestLogin = getAccountDetails.DisplayName.ToLower().Contains("guest");
                    if (isGuestLogin)
                        GymName.Value = LocalizationKeyNames.DefaultGymName.Localize();
                    else
                        GymName.Value = string.Concat(getAccountDetails.DisplayName.ToUpper(), LocalizationKeyNames.GymSuffix.Localize());
                });

        }
    }
}
