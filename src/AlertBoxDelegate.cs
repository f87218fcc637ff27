/*
 * Callback contract taking an alert message and a flag marking it positive.
 */
using UnityEngine;

public interface AlertBoxDelegate
{
    void AlertEvent(string message, bool isPositive);
}
