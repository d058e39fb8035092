/*
 * Hands out the pool instance held by the PELBEDOR_Placeholder on the same object, as an entry of
 * its intrusive node type.
 */
using UnityEngine;

public class PELBEDOR_ObstaclePlaceholder : IntrusiveListNode<PELBEDOR_ObstaclePlaceholder>
{
    protected PELBEDOR_Placeholder placeholder;

    void 	Awake ()
    {
        placeholder = GetComponent<PELBEDOR_Placeholder>();
    }

    public PELBEDOR_PoolObject GetPoolObject ()
    {
        return placeholder.GetInstance();
    }
}
