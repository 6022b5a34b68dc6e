/*
 * Runs a follow camera for the player. Each LateUpdate it builds the position from targetPosition,
 * a forward offset eased by game state, and a pull-back of distance along the yaw/pitch/roll
 * rotation. Shake runs at most one roll coroutine at a time. StartFinishAnimation stops the
 * following for good and moves the view onto the player.
 */
using System.Collections;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public float distance = 10;
    public float inGameOffset = 4f;
    public float mainMenuOffset = 7f;

    public AnimationCurve shakeCurve;
    public AnimationCurve finishCutsceneCurve;

    [Header("Rotation")]
    public float yaw;
    public float pitch;
    public float roll;

    Vector3 targetPosition;
    Vector3 offset;
    Vector3 offsetTarget;
    Vector3 playerPosition;

    Coroutine shakeCoroutine;

    bool cutscene;

    internal Camera cam;

    void Awake()
    {
        The.camera = this;
        
        cam = GetComponent<Camera>();
        transform.position = new Vector3(0, 0, 0);
        targetPosition = new Vector3(0, 0, 4);
        playerPosition = targetPosition;

        SetOffsets(true);

        yaw = transform.eulerAngles.y;
        pitch = transform.eulerAngles.x;
        roll = 0;
    }

    void LateUpdate()
    {
        SetOffsets(false);

        if (The.player)
        {
            playerPosition = The.player.transform.position;

            if (!cutscene)
            {
                if (The.gameLogic.sessionActive && (GameLogic.gameState == GameState.InGame || GameLogic.gameState == GameState.Revive))
                {
                    // targetPosition.z only moves forward, so the camera never backs up when the
                    // player falls behind.
                    if (playerPosition.z >= targetPosition.z)
                    {
                        targetPosition.z = playerPosition.z;
                    }
                    // t is 0 when the player is 5 or more units behind targetPosition.z and 1 when
                    // level with it. For example, 2.5 behind gives t = 0.5, which eases x at a
                    // rate of 1.5 per second.
                    float t = Mathf.InverseLerp(targetPosition.z - 5, targetPosition.z, playerPosition.z);
                    targetPosition.x = Mathf.Lerp(targetPosition.x, playerPosition.x * 0.5f, t * 3 * Time.deltaTime);
                }
                else if (The.player.state == Vehicle.State.Crashed)
                {
                    targetPosition = Vector3.Lerp(targetPosition, new Vector3(playerPosition.x * 0.5f, playerPosition.y, playerPosition.z), 2 * Time.deltaTime);
                }

            }
        }

        transform.rotation = Quaternion.Euler(pitch, yaw, roll);
        transform.position = targetPosition + offset + transform.rotation * new Vector3(0, 0, -distance);
    }

    void SetOffsets(bool snap)
    {
        // Once levelComplete is set, offset is left as it is, so whatever last wrote it, such as
        // FinishAnimation, keeps control.
        if (The.gameLogic.levelComplete)
        {
            return;
        }

        offsetTarget = Vector3.zero;

        switch (GameLogic.gameState)
        {
            case GameState.MainMenu:
                offsetTarget.z = mainMenuOffset;
                break;
            case GameState.InGame:
                offsetTarget.z = inGameOffset;
                break;
            case GameState.GameOver:
                offsetTarget.z = inGameOffset;
                break;
            case GameState.Revive:
                offsetTarget.z = inGameOffset;
                break;
        }

        if (snap)
        {
            // After the snap, the Lerp below has nothing left to move.
            offset = offsetTarget;
        }

        // This ease depends on frame rate and closes about 2·deltaTime of the remaining gap each
        // frame.
        offset = Vector3.Lerp(offset, offsetTarget, 2 * Time.deltaTime);
    }

    public void Shake(ParkDirection dir, float amount, float duration)
    {
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
            // Resetting roll matters because the new shake reads its starting roll from this
            // field.
            roll = 0;
        }

        shakeCoroutine = StartCoroutine(ShakeCoroutine(dir, amount, duration));
    }

    public void StartFinishAnimation()
    {
        if (cutscene) {
            return;
        }
        Audio.PlayClip(The.resources.sounds.winCamZoom);
        cutscene = true;
        StartCoroutine(FinishAnimation());
    }

    IEnumerator FinishAnimation()
    {
        var t = 0f;

        var origYaw = yaw;
        var origPitch = pitch;
        var origDistance = distance;
        var origOffset = offset;
        var origTargetPosition = targetPosition;
        // The final yaw turns 58 degrees toward the player's side. Mathf.Sign gives 1 when x is 0.
        var dirMult = Mathf.Sign(playerPosition.x);
        while (t < 1)
        {
            // The tween lasts 1.5 seconds; the unclamped lerps let the curve overshoot.
            t += Time.deltaTime / 1.5f;

            var et = finishCutsceneCurve.Evaluate(t);

            yaw = Mathf.LerpUnclamped(origYaw, 58 * dirMult, et);
            pitch = Mathf.LerpUnclamped(origPitch, 25, et);
            distance = Mathf.LerpUnclamped(origDistance, 4, et);
            offset = Vector3.LerpUnclamped(origOffset, Vector3.zero, et);
            targetPosition = Vector3.LerpUnclamped(origTargetPosition, playerPosition, et);

            yield return null;
        }

        // The coroutine is kept alive and cutscene is never cleared, so following stays off.
        while (true)
        {
            yield return null;
        }
    }

    IEnumerator ShakeCoroutine(ParkDirection dir, float amount, float duration)
    {
        var origRoll = roll;

        var t = 0f;

        // Left gives +1 and every other direction gives -1. The result is applied after the lerp,
        // so origRoll is flipped too.
        var dirMult = -1;
        if (dir == ParkDirection.Left)
        {
            dirMult = 1;
        }

        while (t < 1)
        {
            t += Time.deltaTime / duration;

            // Roll is not reset when the loop ends; it keeps the curve's last value.
            roll = (Mathf.LerpUnclamped(origRoll, amount, shakeCurve.Evaluate(t))) * dirMult;

            yield return null;
        }
    }
}
