/*
 * Declares UILoader, a class with no members, fields or methods.
 */
using FenteDex;
using UnityEngine;
using Common;

using T3StringManager;
public class UILoader
{
}
