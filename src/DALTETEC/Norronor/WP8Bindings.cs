/*
 * Declares an empty class with no fields, methods or behaviour of its own.
 */
using UnityEngine;

namespace DALTETEC.Norronor
{
    public class WP8Bindings
    {
    }
}
