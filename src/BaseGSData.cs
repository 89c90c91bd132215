/*
 * Generic holder for a public list of items of type T.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseGSData<T>
{
    public List<T> data;
}
