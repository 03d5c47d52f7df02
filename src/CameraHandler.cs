/*
 * Sets up the local player at scene start. It moves this rig to the player's pose, reparents its
 * MainCamera and ScopeCamera children under the player, and hands them to the player's Dead.Player
 * component. When networked, the scene player is replaced by a network-instantiated prefab that
 * takes over the old one's references before the old object is destroyed. The player stays
 * inactive during this setup and is activated at the end of Awake.
 */
using UnityEngine;

public class CameraHandler : MonoBehaviour
{
    public Transform playerPrefab;

    public Transform player;
    private static Transform originalPlayer;

    void Awake()
    {
        transform.position = player.position;
        transform.rotation = player.rotation;
        player.gameObject.SetActive(false);
        originalPlayer = player;

        if (ConnectionController.IsConnected)
        {
            player.gameObject.SetActive(false);
            // SetPlayerData runs on the scene player first, so IfConnected can copy the already
            // wired cameras to the new player.
            SetPlayerData();
            IfConnected();
        }
        else
        {
            SetPlayerData();
        }
        player.gameObject.SetActive(true);
    }

    private void SetPlayerData()
    {
        // These names are looked up as direct children of this object, and WeaponCamera is
        // expected under MainCamera.
        Transform mainCameraTransform = transform.FindChild("MainCamera");
        Transform scopeCameraTransform = transform.FindChild("ScopeCamera");
        mainCameraTransform.parent = player;
        scopeCameraTransform.parent = player;

        Dead.Player playerE = player.GetComponent<Dead.Player>();
        playerE.MainCamera = mainCameraTransform.gameObject;
        playerE.WeaponCamera = mainCameraTransform.FindChild("WeaponCamera").gameObject;
        playerE.ScopeCamera = scopeCameraTransform.gameObject;
    }

    private void IfConnected()
    {
        Transform tmpPlayer = player;
        player = (Transform)Network.Instantiate(playerPrefab, transform.position, transform.rotation, 0);
        player.gameObject.SetActive(false);

        player.gameObject.name = tmpPlayer.gameObject.name;
        originalPlayer = player;
        player.parent = tmpPlayer.parent;

        Dead.Player newplayer = player.GetComponent<Dead.Player>();
        Dead.Player oldplayer = tmpPlayer.GetComponent<Dead.Player>();
        newplayer.WarmupObject = oldplayer.WarmupObject;
        newplayer.summaryScreen = oldplayer.summaryScreen;
        newplayer.SlowmotionSound = oldplayer.SlowmotionSound;
        newplayer.MainCamera = oldplayer.MainCamera;
        // The cameras are reparented to the new player before tmpPlayer is destroyed, since
        // destroying a GameObject also destroys its children.
        newplayer.MainCamera.transform.parent = player;
        newplayer.WeaponCamera = oldplayer.WeaponCamera;
        newplayer.ScopeCamera = oldplayer.ScopeCamera;
        newplayer.ScopeCamera.transform.parent = player;
        newplayer.musicContainers = oldplayer.musicContainers;
        newplayer.summaryScreen = oldplayer.summaryScreen;

        PlayerFootStepHandling newFootSteps = player.GetComponent<PlayerFootStepHandling>();
        PlayerFootStepHandling oldFootSteps = tmpPlayer.GetComponent<PlayerFootStepHandling>();
        newFootSteps.sounds = oldFootSteps.sounds;

        Destroy(tmpPlayer.gameObject);
    }

    /// <summary>
    /// After a networked start this returns the instantiated player, not the scene one.
    /// </summary>
    public static Transform GetOriginalPlayer()
    {
        return originalPlayer;
    }
}
