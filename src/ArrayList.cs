/*
 * Declares an empty generic class that has no fields or methods.
 */
using System.Collections;
using UnityEngine;

public class ArrayList<T>{

}
