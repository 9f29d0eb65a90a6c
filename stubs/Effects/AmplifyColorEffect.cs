// Stand-in for the Amplify Color camera effect: a component that grades nothing.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
}
