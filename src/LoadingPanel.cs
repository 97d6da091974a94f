/*
 * Shows a loading overlay when the object starts: the canvas is enabled with the image fully
 * filled, and after AnimTime seconds a one-second DOTween tween drains the fill to 0 and then
 * disables the canvas.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    public class LoadingPanel : MonoSingleton<LoadingPanel>
    {
        public Image LoadingImage;

        public float AnimTime;

        private void Start()
        {
            ShowLoading();
        }

        public void ShowLoading()
        {
            StartCoroutine(LoadingCoroutine());
        }

        private IEnumerator LoadingCoroutine()
        {
            var image = LoadingImage;
            image.fillAmount = 1;
            var values = Enum.GetValues(typeof(Image.FillMethod));
            // A random fill method is drawn from every Image.FillMethod value, then an origin is
            // picked to suit that method, so each showing wipes differently.
            image.fillMethod = (Image.FillMethod)values.GetValue(Utility.Random.GetRandom(values.Length));
            image.fillOrigin = Utility.Random.GetRandomFillOrigin(image.fillMethod);
            GetComponent<Canvas>().enabled = true;
            yield return new WaitForSeconds(AnimTime);
            image.DOFillAmount(0, 1f).OnComplete(() => { GetComponent<Canvas>().enabled = false; });
        }
    }
}
