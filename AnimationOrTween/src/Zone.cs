using UnityEngine;

/**
 * @brief Типы зон для спавна деревьев
 */
public enum Zone
{
	Bottom,
	Middle,
	Top
}
