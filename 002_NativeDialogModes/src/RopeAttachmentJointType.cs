/*
 * Joint type for rope attachments; Fixed, value zero, is the default.
 */
using UnityEngine;

public enum RopeAttachmentJointType
{
    Fixed,
    Hinge,
}
