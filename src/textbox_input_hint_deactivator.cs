/*
 * Fires the deactivation event when any configured textbox reports finished input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class textbox_input_hint_deactivator : HintDeactivator
{
    [SerializeField]
    private List<textbox> textboxesInputInWhichInterruptsHints;

    private List<textbox> monitoringTextboxes = new List<textbox>();

    public override void OnInit()
    {
        if (textboxesInputInWhichInterruptsHints != null)
        {
            foreach (textbox textbox in textboxesInputInWhichInterruptsHints)
            {
                textbox.InputDone += OnInputDone;

                if (monitoringTextboxes == null)
                {
                    monitoringTextboxes = new List<textbox>();
                }

                // Remembers each subscribed textbox so OnDeinitialize unsubscribes exactly these,
                // even if the serialized list changes in the meantime; the base Init guard keeps
                // this from running twice in a row.
                monitoringTextboxes.Add(textbox);
            }
        }
    }

    public override void OnDeinitialize()
    {
        if (monitoringTextboxes != null)
        {
            foreach (textbox textbox in monitoringTextboxes)
            {
                textbox.InputDone -= OnInputDone;
            }

            // Cleared so the next OnInit does not add the same textboxes twice.
            monitoringTextboxes.Clear();
        }
    }

    private void OnInputDone(object sender, EventArgs e)
    {
        DispatchDeactivationEvent();
    }
}
