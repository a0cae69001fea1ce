/*
 * Whether a batch operation creates, deletes, or does nothing.
 */
using UnityEngine;

namespace Types {
    public enum BatchMode {
        Create,
        Delete,
        None,
    }
}
