/*
 * An empty Unity component with no fields, data or behaviour of its own.
 */
using UnityEngine;

public class BubbleDatabaseManager : MonoBehaviour {
}
