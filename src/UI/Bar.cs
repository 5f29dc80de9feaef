/*
 * A stamina bar. ActualValue changes at once, kept between 0 and the maximum, so callers can read
 * it right after ReduceFrom or GainFrom; the gauge then follows over a short animation and the
 * callback runs when it ends.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace App.UI
{
    public class Bar : MonoBehaviour
    {
        public Text CharaName;
        /// <summary>
        /// The gauge, scaled on x to the share of the maximum shown.
        /// </summary>
        public Transform Gauge;

        private const float AnimationTime = 0.5f;
        private int maxValue;
        private int actualValue;

        public int ActualValue {
            get { return actualValue; }
        }

        public void Setup(int max, int current)
        {
            maxValue = max;
            actualValue = Mathf.Clamp(current, 0, max);
            ShowGauge(actualValue);
        }

        public void ReduceFrom(float amount, Action<Bar> callback)
        {
            ChangeTo(Mathf.RoundToInt(actualValue - amount), callback);
        }

        public void GainFrom(float amount, Action<Bar> callback)
        {
            ChangeTo(Mathf.RoundToInt(actualValue + amount), callback);
        }

        /// <summary>
        /// Pulses the bar to draw the eye, then calls back.
        /// </summary>
        public void Appeal(Action callback)
        {
            StartCoroutine(Pulse(callback));
        }

        private void ChangeTo(int value, Action<Bar> callback)
        {
            int from = actualValue;
            actualValue = Mathf.Clamp(value, 0, maxValue);
            StartCoroutine(Animate(from, actualValue, callback));
        }

        private IEnumerator Animate(int from, int to, Action<Bar> callback)
        {
            for (float t = 0; t < AnimationTime; t += Time.deltaTime) {
                ShowGauge(Mathf.Lerp(from, to, t / AnimationTime));
                yield return null;
            }
            ShowGauge(to);
            if (callback != null) {
                callback(this);
            }
        }

        private IEnumerator Pulse(Action callback)
        {
            var scale = transform.localScale;
            for (float t = 0; t < AnimationTime; t += Time.deltaTime) {
                transform.localScale = scale * (1f + 0.2f * Mathf.Sin(Mathf.PI * t / AnimationTime));
                yield return null;
            }
            transform.localScale = scale;
            if (callback != null) {
                callback();
            }
        }

        private void ShowGauge(float value)
        {
            if (Gauge != null) {
                Gauge.localScale = new Vector3(maxValue > 0 ? value / maxValue : 0f, 1f, 1f);
            }
        }
    }
}
