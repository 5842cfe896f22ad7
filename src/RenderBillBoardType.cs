/*
 * Three billboard render modes; Normal is zero and therefore the default.
 */
using UnityEngine;
public enum RenderBillBoardType
{
    Normal,
    Horizontal,
    Vertical,
}
