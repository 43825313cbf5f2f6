/*
 * Mutable holder for two values of possibly different types, set either through the constructor or
 * through the properties.
 */
using UnityEngine;

public class Pair<T,U> {
    public Pair() {
    }
    public Pair(T first, U second) {
        this.First = first;
        this.Second = second;
    }
    public T First{ get; set; }
    public U Second{ get; set; }
};
