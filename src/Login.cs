/*
 * Declares an empty Login MonoBehaviour with no members.
 */
using Eldeto.Common;
using UnityEngine;
public class Login:MonoBehaviour
{}
