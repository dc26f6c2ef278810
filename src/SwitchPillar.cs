/*
 * A pillar the player can take over to aim a beam from its core, pull an ISwitchable object off
 * another pillar onto this core, and send it back. act starts aiming and hands input to an
 * optional TurretControl. Update then draws the beam, picks targets, reads the B and Y buttons,
 * and watches a held object. Moves run through transmit, which tweens the object into its new core
 * and calls switchComplete to finish or continue a cascade. Pillars form a chain in which each
 * source's destPillar points at the pillar that took its object, and returns walk that chain from
 * its far end.
 */
using System;
using UnityEngine;

public class SwitchPillar : Pillar, IInteractiveObject, IInteractiveHint
{
    // public
    public TurretControl control;
    public GameObject targetObject;
    public GameObject grabbedObject, src;
    public float maxDistance = 50.0f;

    // properties
    public bool aiming { get; private set; }

    // private
    private Vector3 lastDirection = Vector3.zero;
    private ISwitchable switchable;
    private bool isCascade, isEndOfCascade;
    private GameObject particle;
    private LineRenderer lr;
    private Vector3 posAim;

    protected override void Start()
    {
        base.Start();

        // set on existing for taking control seamlessly
        if (GetComponent<TurretControl>() != null)
        {
            // The control stays disabled until startAim, so the turret only turns while aiming.
            control = GetComponent<TurretControl>();
            control.turret = core;
            control.enabled = false;
        }

        // The particle child marks the beam's hit point and carries the LineRenderer that draws
        // the beam; it stays hidden until a raycast hits.
        particle = new GameObject("particle");
        particle.transform.parent = transform;
        particle.SetActive(false);

        lr = particle.AddComponent<LineRenderer>();
        lr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        lr.receiveShadows = false;
        lr.motionVectors = false;
        lr.material = new Material(Shader.Find("Sprites/Default"));
        lr.SetWidth(0.1f, 0.1f);
        lr.SetColors(Color.cyan, Color.cyan);
    }

    public void startAim()
    {
        aiming = true;
        hasObject = core.transform.childCount > 0; // important for sticky moves
        if (control != null)
        {
            control.enabled = true;
        }
        GameUI.instance.showHint(this, HintDataDefinition.SwitchPillarExit);
    }

    public void stopAim()
    {
        aiming = false;
        targetObject = null;
        if (control != null)
        {
            control.enabled = false;
        }
    }

    public bool grabObject()
    {
        if (targetObject == null)
            return false;

        switchable = targetObject.GetComponent<ISwitchable>();
        if (switchable == null)
            return false;

        // The source is the nearest Pillar above the target; grabbing links that pillar to this
        // one and keeps its core as src for the way back.
        Pillar oldpost = targetObject.GetComponentInParent<Pillar>();
        src = oldpost.core;
        oldpost.destPillar = this;
        grabbedObject = targetObject;

        isCascade = false;
        // Turret input stays locked until switchComplete unlocks it.
        control.locked = true;
        oldpost.hasObject = false;
        hasObject = true;
        switching = true;
        switchable.transmitSwitchable(switching);
        transmit(targetObject, core);
        return true;
    }

    public bool returnObject(bool cascade = false)
    {
        if (switchable == null)
            return false;

        // The cascade flag alone tells switchComplete whether to keep unwinding into the source
        // pillar.
        isCascade = cascade;
        src.GetComponentInParent<Pillar>().hasObject = true;
        hasObject = false;
        switching = true;
        switchable.transmitSwitchable(switching);
        transmit(grabbedObject, src);
        return true;
    }

    public bool returnObjectCascade()
    {
        // Walks the destPillar links to the last pillar. For example, if A gave its object to B
        // and B to C, the walk from A reaches C, C returns it to B, and C's completion makes B
        // return it to A.
        SwitchPillar head = this;
        while (head.destPillar != null)
        {
            head = head.destPillar;
        }
        // The result is stored in this pillar's switching, not in the head's.
        switching = head.returnObject(true);
        return switching;
    }

    public bool returnObjectHere()
    {
        // Marks this pillar so the unwinding stops once its own return finishes, sending its
        // object back only to the pillar it came from.
        isEndOfCascade = true;
        return returnObjectCascade();
    }

    private void transmit(GameObject obj, GameObject dest)
    {
        // Reparenting first lets the tween run in local space, ending at the destination core's
        // origin after 0.3 seconds.
        obj.transform.parent = dest.transform;

        Debug.Log("transmit: " + name + " > " + dest.name + " " + Time.renderedFrameCount);
        // iTween calls switchComplete by name on the GameObject of the pillar that started the
        // move once the move ends.
        iTween.MoveTo(obj, (iTween.Hash("position", Vector3.zero,
            "islocal", true,
            "time", 0.3f,
            "oncomplete", "switchComplete",
            "oncompletetarget", this.gameObject)));
    }

    private void switchComplete()
    {
        if (control != null)
        {
            control.locked = false;
        }
        switching = false;
        switchable.transmitSwitchable(switching);
        if (src != null) Debug.Log("complete: " + name + " > " + src.name + " " + Time.renderedFrameCount);
        if (src != null)
        {
            // A return started by returnObjectHere stops here and clears the flag; otherwise a
            // cascading return is handed to the source pillar if it is a SwitchPillar, which then
            // runs its own return.
            if (isEndOfCascade)
            {
                isEndOfCascade = false;
            }
            else if (isCascade && src.GetComponentInParent<SwitchPillar>() != null) // if source post is SwitchPillar
            {
                src.GetComponentInParent<SwitchPillar>().returnObject(true);
            }

            // After a grab hasObject is true and src stays as the way back; after a return, both
            // the source's destPillar link and src are cleared.
            if (!hasObject) // if no more object, then post clear the source
            {
                src.GetComponentInParent<Pillar>().destPillar = null;
                src = null;
            }
        }
    }

    void Update()
    {
        // While a move is running, input and aiming are skipped and the hint stays hidden.
        if (switching)
        {
            GameUI.instance.hideHint(this);
            return;
        }

        // sticky check
        Vector3 vc = core.transform.forward;
        bool sticky = false;
        // sticky marks a frame in which the core's forward changed since the last aiming frame;
        // lastDirection starts at zero, so the first aiming frame also counts.
        if (aiming && lastDirection != vc)
        {
            sticky = true;
            lastDirection = vc;
        }

        // While aiming, the hint's X (read as the checker reads its X hints, on B) returns the
        // held core under the return hint and grabs the target otherwise; Y stops aiming and
        // gives control back.
        if (aiming && HardInputManager.instance.getKeyDown("YButton"))
        {
            stopAim();
            Const.PlayerEnableControl();
        }
        else if (aiming && HardInputManager.instance.getKeyDown("BButton"))
        {
            // The return hint is only shown while this pillar holds an object, so B unwinds the
            // whole chain then and tries a grab otherwise.
            bool started = GameUI.instance.activeHint == HintDataProvider.instance.getHint(HintDataDefinition.SwitchPillarReturn) ? returnObjectCascade() : grabObject();
            if (started)
                return;
        }

        // grabbed holding
        if (src != null)
        {
            // vc runs from this core toward the source core, shortened by coreRadius. With the
            // cores 10 units apart and a radius of 0.3, vc is 9.7 long, and the ray starts 0.3
            // from this core and covers 9.4 units, stopping 0.3 short of the source.
            vc = src.transform.position - core.transform.position;
            vc = vc.normalized * (vc.magnitude - coreRadius);

            // cancel when just grabbed or blocked
            if (sticky || Physics.Raycast(src.transform.position - vc, vc, vc.magnitude - coreRadius))
            {
                // Turning the turret, or any collider between the two cores, sends the held object
                // back one hop.
                returnObjectHere();
                return;
            }

            if (aiming)
            {
                GameUI.instance.showHint(this, HintDataDefinition.SwitchPillarReturn);
            }
        }

        // ai: aiming
        if (aiming && !hasObject)
        {
            lr.SetPosition(0, core.transform.position);
            RaycastHit hit;
            if (Physics.Raycast(core.transform.position, core.transform.forward, out hit, maxDistance))
            {
                particle.SetActive(true);
                particle.transform.position = hit.point;
                lr.SetPosition(1, particle.transform.position);

                // With the same target as last frame only the beam is updated, so the snap and
                // hint do not repeat.
                if (targetObject == hit.collider.gameObject)
                    return;
                targetObject = hit.collider.gameObject;

                switchable = targetObject.GetComponent<ISwitchable>();
                if (switchable != null)
                {
                    // Snaps the core to face a switchable target; syncRotation makes TurretControl
                    // continue from this rotation, and temporaryLock keeps stick input from moving
                    // it for 0.8 seconds.
                    core.transform.rotation = Quaternion.LookRotation(targetObject.transform.position - core.transform.position, transform.up);
                    if (control != null)
                    {
                        control.syncRotation();
                        control.temporaryLock();
                    }
                    GameUI.instance.showHint(this, HintDataDefinition.SwitchPillarGet);
                }
                else
                {
                    GameUI.instance.showHint(this, HintDataDefinition.SwitchPillarExit);
                }
            }
            else
            {
                lr.SetPosition(1, core.transform.position + core.transform.forward * maxDistance);
                GameUI.instance.showHint(this, HintDataDefinition.SwitchPillarExit);
            }
        }

        // ai: none
        else
        {
            // When not aiming, or when already holding an object, the target is dropped and the
            // beam hidden.
            targetObject = null;
            particle.SetActive(false);
        }
    }

    public InteractiveType getInteractiveType()
    {
        return InteractiveType.SwitchPillar;
    }

    public bool isReceivingInput()
    {
        // New interaction is refused while a move is in flight.
        return !switching;
    }

    public void act(UnityEngine.Object sender)
    {
        startAim();
    }

    public Transform getPlayerPos()
    {
        return transform;
    }

    public void showHint()
    {
        GameUI.instance.showHint(this, HintDataDefinition.SwitchPillarEnter);
    }
}
