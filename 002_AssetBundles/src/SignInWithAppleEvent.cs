/*
 * Serializable Unity event that hands an AppleSignInManager.LoginResult to its listeners.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class SignInWithAppleEvent : UnityEvent<AppleSignInManager.LoginResult>
{
}
