/*
 * Lays out a row of randomly chosen scenery prefabs edge to edge under this object, extending left
 * or right. As the anchor moves, any element more than shiftDistance behind it is moved to the far
 * end of the row. FinishWith stops that recycling and hides every element at least shiftDistance
 * ahead of the anchor. It can also place a given element where the nearest of the hidden ones
 * stood.
 */
using System.Collections.Generic;
using DorteTro.Shared.Extensions;
using UnityEngine;

public class SceneryElement : MonoBehaviour
{
    /// <summary>
    /// Full horizontal width; neighbouring centres are spaced by half of each element's width so
    /// their edges touch.
    /// </summary>
    public float width;
}

public class SceneryElementSpawner : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right
    }
    
    public Direction direction;
    public Transform positionAnchor;
    public bool deactivatePrefabsOnAwake;
    public GameObject[] prefabs;
    public int amountElements = 4;
    public float shiftDistance = 60;

    /// <summary>
    /// Live elements in spawn order; only FinishWith reorders them, by position.
    /// </summary>
    private List<SceneryElement> _sceneryElements = new List<SceneryElement>();
    /// <summary>
    /// Distance from the spawner origin to the outer edge of the last element placed; it grows each
    /// time an element is placed or moved to the end.
    /// </summary>
    private float _currentXOffset;
    private bool _shouldSpawn;
    
    private void Awake()
    {
        if (deactivatePrefabsOnAwake)
        {
            for (var i = 0; i < prefabs.Length; i++)
            {
                prefabs[i].SetActive(false);
            }
        }
        InititalizeSceneryElements();
        _shouldSpawn = true;
    }

    public void Finish()
    {
        FinishWith(null);
    }
    
    public void FinishWith(SceneryElement element)
    {
        _shouldSpawn = false;
        
        if (direction == Direction.Left)
        {
            // Nearest-first along the travel direction (descending x going left, ascending going
            // right), so the first element past the threshold is the closest one.
            _sceneryElements.Sort((x, y) => y.transform.position.x.CompareTo(x.transform.position.x));
        }
        else
        {
            _sceneryElements.Sort((x, y) => x.transform.position.x.CompareTo(y.transform.position.x));
        }

        var x = positionAnchor.position.x;
        var hasReplaced = false;

        for (var i = 0; i < _sceneryElements.Count; i++)
        {
            var sceneryElement = _sceneryElements[i];
            var elementX = sceneryElement.transform.position.x;
            if (direction == Direction.Left && elementX > x - shiftDistance
                || direction == Direction.Right && elementX < x + shiftDistance)
                continue;

            if (element != null && !hasReplaced)
            {
                // Lines up left edges: a 10-wide element at x 50 replaced by a 6-wide one puts the
                // new one at 50 − 5 + 3 = 48.
                var elementXOffset = elementX - sceneryElement.width/2 + element.width/2;
                var position = element.transform.position;
                position.x = elementXOffset;
                element.transform.position = position;
                element.gameObject.SetActive(true);
                hasReplaced = true;
            }
            
            sceneryElement.gameObject.SetActive(false);
        }
        _shouldSpawn = false;
    }

    private void InititalizeSceneryElements()
    {
        // A shuffled copy is drawn from its end and refilled and reshuffled when empty, so every
        // prefab is used once per pass before any repeats.
        var shuffledPrefabs = new List<GameObject>(prefabs);
        shuffledPrefabs.Shuffle();
        
        for (var i = 0; i < amountElements; i++)
        {
            if (shuffledPrefabs.Count == 0)
            {
                shuffledPrefabs.AddRange(prefabs);
                shuffledPrefabs.Shuffle();
            }
            var prefab = shuffledPrefabs[shuffledPrefabs.Count - 1];
            shuffledPrefabs.RemoveAt(shuffledPrefabs.Count - 1);
            
            var instance = Instantiate(prefab);
            var element = instance.GetComponent<SceneryElement>();
            instance.transform.SetParent(transform);
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;
            instance.SetActive(true);

            // The first element is centred on the origin; later ones add half their own width so
            // they touch the previous far edge. For example, widths 10 then 6 give centres at 0
            // and 5 + 3 = 8.
            _currentXOffset += _sceneryElements.Count == 0 ? 0 : element.width / 2;

            var localPosition = instance.transform.localPosition;
            localPosition.x = direction == Direction.Left ? -_currentXOffset : _currentXOffset;
            instance.transform.localPosition = localPosition;

            _currentXOffset += element.width / 2;
            _sceneryElements.Add(element);
        }
    }

    private void Update()
    {
        if (!_shouldSpawn)
            return;
        
        var x = positionAnchor.position.x;

        for (var i = 0; i < _sceneryElements.Count; i++)
        {
            var element = _sceneryElements[i];
            if (ShouldShift(element, x))
            {
                var localPosition = element.transform.localPosition;
                // Same spacing as initial placement: the element's centre goes half its width past
                // the current far edge, then the offset moves to its new far edge.
                _currentXOffset += element.width / 2;
                localPosition.x = direction == Direction.Left ? -_currentXOffset : _currentXOffset;
                element.transform.localPosition = localPosition;
                _currentXOffset += element.width / 2;
            }
        }
    }

    private bool ShouldShift(SceneryElement element, float x)
    {
        if (direction == Direction.Left)
        {
            // Going left, an element is behind when it lies more than shiftDistance to the right
            // of the anchor; going right, when it lies that far to the left.
            return element.transform.position.x - x > shiftDistance;
        }
        else
        {
            return x - element.transform.position.x > shiftDistance;
        }
    }
}
