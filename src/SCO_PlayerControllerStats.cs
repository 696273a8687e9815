/*
 * Asset holding the player's move speed and starting health, both exposed only through read-only
 * properties.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "PlayerStats", menuName = "Custom Scriptable Objects/Player Stats", order = 1)]
public class SCO_PlayerControllerStats : ScriptableObject
{
    [Header("Movement Settings")]
    [SerializeField]
    private float _playerMoveSpeed = 5f;
    [Header("Stat Settings")]
    [SerializeField]
    private int _health = 100;

    public float playerMoveSpeed
    {
        get { return _playerMoveSpeed; }
    }
    public int health
    {
        get { return _health; }
    }
}
