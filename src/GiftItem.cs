using System;
using CustomEventQueue;
using KadoSaku.Api;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

/// <summary>
/// A row for one gift: shows who it is from and claims it.
/// </summary>
public abstract class GiftItem : MonoBehaviour
{
    public IGiftModel model;
    public Action<GiftItem> OnClaimed;
    public Text playerName;
    public Image playerPicture;

    public virtual void SetData(IGiftModel model)
    {
        this.model = model;
        playerName.text = model.Sender.Name;
        LoadPicture();
    }

    public abstract void Claim();

    public abstract IObservable<Unit> ClaimGift(EventParam e);

    protected virtual void LoadPicture()
    {
        ImageDownloader.DownloadImage(playerPicture, model.Sender.PhotoURL, true);
    }
}
