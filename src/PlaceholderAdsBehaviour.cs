/*
 * Shows one randomly picked sprite as an ad, opens that entry's url on click, and reports its
 * adsType through OnClosed when closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlaceholderAdsBehaviour : MonoBehaviour
{
    public Image image;

    [Serializable]
    public class DummyAdsData {
        public Sprite image;
        public string url;
    }

    public DummyAdsData[] data;
    public Action<AdsType> OnClosed;
    public AdsType adsType;

    DummyAdsData m_usedData;

    public void CloseAds(){
        // OnClosed must be set before CloseAds runs.
        OnClosed(adsType);
        gameObject.SetActive(false);
    }

    void Start ()
    {
        // Gives an index in 0..Length-1: with 2 entries Range yields 0..5 and the modulo maps it
        // to 0 or 1; data needs at least one entry.
        int idx = UnityEngine.Random.Range (0, data.Length * 3) % data.Length;
        m_usedData = data [idx];
        image.sprite = m_usedData.image;
    }

    public void OnClick(){
        Application.OpenURL(m_usedData.url);
    }
}
