/*
 * Reads server-side switches for the rush hour and dirt day features through a "GET_FEATURES" log
 * event. The flags start at defaults set in the constructor. A reply overwrites a flag only when
 * it carries that key, so a missing key or a missing "features" block leaves the default or the
 * earlier value in place.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

    public class GetFeaturesRequest : BaseRequest
    {
        private readonly BuildSettings _buildSettings;
        public bool IsRushHourEnabled {get; private set;}
        public bool IsDirtDayEnabled {get; private set;}
        
        public GetFeaturesRequest(BuildSettings buildSettings)
        {
            // Defaults stay in force until a reply carries the flag: rush hour on, dirt day off.
            IsRushHourEnabled = true;
            IsDirtDayEnabled = false;
        }
        
        public IObservable<Unit> Execute()
        {
            new LogEventRequest()
                .SetEventKey("GET_FEATURES")
                .Send(OnResponseCallback);
            
            return GetSubject();
        }

        protected override void OnSuccess(GSTypedResponse response)
        {
            var logEventResponse = (LogEventResponse) response;
            var data = logEventResponse.ScriptData;
            
            GSData features = data.GetGSData("features");
            if (features == null)
            {
                return;
            }
            
            bool? isRushHourEnabled = features.GetBoolean("rushhour");
            if (isRushHourEnabled != null)
            {
                IsRushHourEnabled = isRushHourEnabled.Value;
            }
            
            bool? isDirtDayEnabled = features.GetBoolean("dirtday");
            if (isDirtDayEnabled != null)
            {
                IsDirtDayEnabled = isDirtDayEnabled.Value;
            }
            
            // Logs the values in force after the reply, whether they came from it or were kept.
            Debug.LogFormat("#Requests# IsRushHourEnabled {0}, IsDirtDayEnabled {1}", IsRushHourEnabled, IsDirtDayEnabled);
        }
    }
