/*
 * Runs an actor's melee swings. Swing only records a request and an optional swing name, and
 * FixedUpdate acts on it when no swing is running. It looks the name up in swings, hands the
 * result to a Swinger built around Hand and plays the swing sound. While a swing runs, the Hand's
 * PoseSwing is disabled and the Swinger updates its target. When the movement controller reports
 * that the actor cannot act, requests are dropped and a running swing is cancelled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeleeController : MonoBehaviour {
    public AudioClip SwingClip;
    private AudioSource audioSrc;
    public float Volume = 1f;

    public Transform Hand;
    public List<MeleeSwing> swings;

    private string swingTriggerName = string.Empty;
    private Swinger swinger;
    private PoseSwing poserSwing;
    private PlatformerMovementController move;
    private bool swingTrigger;

    void Start() {
        this.swinger = new Swinger(Hand);
        this.poserSwing = Hand.GetComponent<PoseSwing>();
        this.move = gameObject.GetComponent<PlatformerMovementController>();
        audioSrc = gameObject.AddComponent<AudioSource>();
    }

    void FixedUpdate() {
        // Pending requests are cleared here too, so a press made while unable to act never fires
        // later.
        if (move.CannotAct()) {
            swingTrigger = false;
            this.swingTriggerName = string.Empty;
            if (swinger.IsSwinging()) {
                this.swinger.CancelSwing();
            }
            return;
        }

        if (swinger.IsSwinging()) {
            this.poserSwing.enabled = false;
            this.swinger.UpdateSwingTarget();
        } else {
            if (swingTrigger) {
                // An empty name falls back to PickSwing, which always returns Stab.
                DoSwing(string.IsNullOrEmpty(swingTriggerName) ? PickSwing() : swingTriggerName);
            } else {
                this.poserSwing.enabled = true;
            }
        }
    }

    public void Swing(string name = "") {
        this.swingTrigger = true;
        swingTriggerName = name;
    }

    private string PickSwing()  {
        return "Stab";
    }

    private void DoSwing(string name) {
        if (swinger.IsSwinging()) { return; }
        MeleeSwing s = this.swings.Find(thisone => thisone.Name == name);
        swinger.Swing(s, loop: false);
        this.swingTrigger = false;
        this.swingTriggerName = string.Empty;
        iTween.Stab(gameObject, iTween.Hash(  "audioclip", SwingClip,
                                              "audiosource", audioSrc,
                                              "volume", this.Volume));   
    }

    public bool IsSwinging() {
        return this.swinger.IsSwinging();
    }
}
