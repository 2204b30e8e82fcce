/*
 * Stage subclass that adds no members or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



public class FoodSelect : Stage
{
   
}
