/*
 * Relays touches from its characters as onUniformSelected while enabled. Highlighting changes only
 * when SetUniformSelected is called, which marks every character whose uniform matches and clears
 * the rest.
 */
using UnityEngine;
using System;

public class UniformSelectionController : MonoBehaviour {

    public UniformSelectionCharacter[] characters;

    public event Action<CharacterUniformId> onUniformSelected = delegate {};

    public void SetUniformSelected(CharacterUniformId uniform)
    {
        foreach (var character in characters) {
            character.selected = character.uniform == uniform;
        }
    }

    void OnEnable()
    {
        foreach (var character in characters) {
            // Paired with OnDisable, so a disabled controller stops relaying touches.
            character.onTouched += OnTouched;
        }
    }

    void OnDisable()
    {
        foreach (var character in characters) {
            character.onTouched -= OnTouched;
        }
    }

    void OnTouched(CharacterUniformId uniform)
    {
        onUniformSelected(uniform);
    }
}
