/*
 * A project-level block object that adds nothing to the framework base.
 */
using DALTETEC.Core;
using DALTETEC.Neverending;
using UnityEngine;

public class PELBEDOR_BlockObject : NeverendingBlockObject {}
