/*
 * Empty UIBase subclass that adds no fields or behaviour to its base.
 */
using UnityEngine;

public class ViewAdsUI : UIBase
{
}
