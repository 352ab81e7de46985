/*
 * A serializable UnityEvent that carries purchase event arguments, so handlers can be assigned in
 * the Inspector.
 */
using System;

using UnityEngine.Events;
using UnityEngine.Purchasing;

[Serializable]
public class UnityEventOnBuy : UnityEvent<PurchaseEventArgs> {}
