/*
 * Shows each item's content only when its uniform id equals the selected one, hiding the others.
 */
using System;
using UnityEngine;

public class UniformAwareView : MonoBehaviour
{
    [Serializable]
    public class Item
    {
        public CharacterUniformId uniformId;
        public GameObject content;
    }

    public Item[] items;

    public void SetUniform(CharacterUniformId id)
    {
        foreach (var item in items)
            item.content.SetActive(item.uniformId == id);
    }
}
