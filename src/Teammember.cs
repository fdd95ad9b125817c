/*
 * Plain data holder pairing a name and position with callbacks for an intro and an outro
 * animation.
 */
using UnityEngine;

public class Teammember {
    public string name;
    public string position;
    /// <summary>
    /// Stored unchecked by the constructor, so may be null.
    /// </summary>
    public System.Action introAnimation;
    public System.Action outroAnimation;


    public Teammember(string name, string position, System.Action introAnimation, System.Action outroAnimation) 
    {
        this.name = name;
        this.position = position;
        this.introAnimation = introAnimation;
        this.outroAnimation = outroAnimation;
    }


}
