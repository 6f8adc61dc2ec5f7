/*
 * Serializable UnityEvent with one int argument, so it can be wired in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public sealed class PassengersEvent : UnityEvent<int>
{
}
