/*
 * Draws a battery as a row of child segments under a horizontal layout, with one active segment
 * per stamina point. It animates charge by sliding the segment container's right offset. Awake
 * measures spacing, segment width and the resting right offset, and AnimateFromTo uses these to
 * turn a segment count into an offset. Widget width comes from a fixed table for maxima 3 to 6 and
 * is applied one frame later.
 */
using System.Collections.Generic;
using MEC;
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace BatteryWidget
{
    public class BatteryWidgetViewPresenter : BaseViewPresenter, IBatteryWidgetViewPresenter
    {
        [SerializeField] private Transform  SegmentsBase;
        [SerializeField] private GameObject Base;

        /// <summary>
        /// Widget widths in sizeDelta units for a maximum of 3 to 6; any other maximum keeps the
        /// current width.
        /// </summary>
        private const float THREE = 148f;
        private const float FOUR  = 192f;
        private const float FIVE  = 240f;
        private const float SIX   = 284f;

        private float _spacing;
        private float _segSize;
        private float _padding;

        private int _maxStamina;
        CoroutineHandle _animHandle;

        private void Awake()
        {
            HorizontalLayoutGroup layoutGroup = SegmentsBase.GetComponent<HorizontalLayoutGroup>();
            _spacing = layoutGroup.spacing;

            // The first child must exist and be a RectTransform; its width is used as every
            // segment's width.
            RectTransform rt = (RectTransform) SegmentsBase.GetChild(0).transform;
            _segSize = rt.rect.width;

            // The resting right offset is the container's offsetMax.x at Awake less 2.5, and
            // StopAnimation restores this value.
            _padding = SegmentsBase.GetComponent<RectTransform>().offsetMax.x - 2.5f;
        }

        public void SetStamina(int stamina)
        {
            // Segment i is active while stamina exceeds i, so stamina 3 shows children 0, 1 and 2
            // and hides the rest.
            for (int i = SegmentsBase.childCount - 1; i >= 0 ; i--)
            {
                Transform segment = SegmentsBase.GetChild(i);
                segment.gameObject.SetActive(stamina > i);
            }
        }

        public void SetMaxStamina(int maxStamina)
        {
            _maxStamina = maxStamina;
            
            RectTransform widgetRT = (RectTransform)transform;
            Vector2 size = widgetRT.sizeDelta;

            switch (maxStamina)
            {
                case 3:
                    size.x = THREE;
                    break;
                case 4:
                    size.x = FOUR;
                    break;
                case 5:
                    size.x = FIVE;
                    break; 
                case 6:
                    size.x = SIX;
                    break;
                default:
                    break;
            }

            // _maxStamina changes at once, but the width is written one frame later by
            // DoSetSizeOnNextFrame.
            Timing.RunCoroutine(DoSetSizeOnNextFrame(size));
        }

        public void SetStaminaTier(StaminaType type)
        {
            for (int i = 0; i < SegmentsBase.childCount; i++)
            {
                Transform segment = SegmentsBase.GetChild(i);
                segment.GetComponent<Image>().color = type.GetTierColor();
            }
        }

        public void AnimateFromTo(int from, int to)
        {
            RectTransform rt = (RectTransform)SegmentsBase;

            // Each missing segment moves the right edge left by one segment width plus one
            // spacing. With padding 0, width 40, spacing 4, max 5 and from 3, the offset is 0 - 80
            // - 8 = -88.
            float offsetFrom = _padding - (_maxStamina - from) * _segSize - (_maxStamina - from) * _spacing;
            float offsetTo = _padding - (_maxStamina - to) * _segSize - (_maxStamina - to) * _spacing;

            // The animation takes 0.65 seconds per segment of change, and any running animation is
            // killed first so only one drives the offset.
            float animDuration = 0.65f * Mathf.Abs(from - to);
            Timing.KillCoroutines(_animHandle);
            _animHandle = Timing.RunCoroutine(AnimateRightOffset(offsetFrom, offsetTo, animDuration));
        }

        public void StopAnimation()
        {
            Timing.KillCoroutines(_animHandle);

            RectTransform rt = (RectTransform)SegmentsBase;
            // Puts the right edge back at its resting offset, the position used when all max
            // segments fit.
            rt.offsetMax = new Vector2(_padding, rt.offsetMax.y);
        }

        /// <summary>
        /// Toggles the Base object, not this component's own game object.
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            Base.SetActive(isVisible);
        }

        private IEnumerator<float> DoSetSizeOnNextFrame(Vector2 size)
        {
            yield return Timing.WaitForOneFrame;
               
            RectTransform rt = (RectTransform)transform;
            rt.sizeDelta = size;
        }

        /// <summary>
        /// Loops until killed. Each pass jumps to fromX, waits a frame, slides toward toX over
        /// animDuration in unscaled time (so it runs even when time scale is zero), then pauses 0.4
        /// seconds. When from equals to the duration is 0, so the inner loop is skipped and the
        /// offset just holds at fromX.
        /// </summary>
        private IEnumerator<float> AnimateRightOffset(float fromX, float toX, float animDuration)
        {
            RectTransform rt = (RectTransform)SegmentsBase;
            while (true)
            {
                Vector2 offsetMax = rt.offsetMax;
                offsetMax.x = fromX;
                rt.offsetMax = offsetMax;

                yield return Timing.WaitForOneFrame;

                float change = toX - fromX;
                float time = 0f;
                while (time < animDuration)
                {
                    time += Time.unscaledDeltaTime;
                    float normalizedDelta = Time.unscaledDeltaTime / animDuration;
                    offsetMax.x += change * normalizedDelta;

                    rt.offsetMax = offsetMax;
                    yield return Timing.WaitForOneFrame;
                }

                yield return Timing.WaitForSeconds(0.4f);
            }
        }
    }
}
