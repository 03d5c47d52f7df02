/*
 * Pairs a network view ID with an enemy object and its parent transform.
 */
using UnityEngine;

public struct EnemyIdMapping {
    public NetworkViewID    id;
    public GameObject       enemy;
    public Transform        parent;
}
