/*
 * A MonoBehaviour exposing two public callbacks, each of which is handed the item itself.
 */
using System;
using UnityEngine;

public class BaseUIItem : MonoBehaviour
{
    public Action<BaseUIItem> OnActivated;
    public Action<BaseUIItem> OnDeactivated;
}
