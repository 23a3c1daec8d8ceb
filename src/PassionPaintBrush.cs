/*
 * Moves the tip of a fur chain along a list of world points, so its trail draws a line in the
 * fur's colour. OnSpawned must run first to store the root and the path. StartPainting then moves
 * the last child to the first point, turns the trail on and steps through the rest of the points.
 * When done, it invokes the caller's action before freezing and fading the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class PassionPaintBrush : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;

    public TrailRenderer TrailRenderer;

    public FurRootNode RootNode;

    bool _paintingStarted;

    List<Vector3> _path;

    public void OnSpawned(FurRootNode rootNode, List<Vector3> path)
    {
        RootNode = rootNode;
        // A trail time of 0 keeps the trail from drawing while the brush travels to its start.
        TrailRenderer.time = 0f;
        TrailRenderer.startColor = rootNode.ColorParam1;
        TrailRenderer.endColor = rootNode.ColorParam1;
        SpriteRenderer.color = rootNode.ColorParam1;
        _path = path;
    }

    public void StartPainting(Action finalAction)
    {
        RootNode.RigidBody2D.gravityScale = 0f;
        foreach (FurChildNode n in RootNode.ChildrenNodes)
        {
            n.Collider2D.enabled = false;
            n.Rigidbody2D.gravityScale = 0f;
        }

        RootNode.ChildrenNodes.First().gameObject.SetActive(false);
        // The first child is hidden first. The duration is distance / 20, a steady 20 units per
        // second, so 10 units take 0.5 s.
        RootNode.ChildrenNodes.Last().Rigidbody2D.DOMove(_path[0],
                Vector2.Distance(RootNode.ChildrenNodes.Last().transform.position, _path[0]) / 20.0f, false)
            .SetEase(Ease.Linear).OnComplete(() =>
            {
                // A trail time of 9999 s keeps every painted point visible from here on.
                TrailRenderer.time = 9999f;
                PaintRecursive(_path, 1, finalAction);
            });
    }

    /// <summary>
    /// Each segment takes 0.2 to 0.25 s whatever its length, so longer segments are drawn faster.
    /// Past the last point the action runs first; then every body is frozen and every sprite fades
    /// out over 1 s, leaving only the trail.
    /// </summary>
    void PaintRecursive(List<Vector3> path, int index, Action finalAction)
    {
        if (index < path.Count)
        {
            RootNode.ChildrenNodes.Last().Rigidbody2D.DOMove(path[index], Random.Range(0.2f, 0.25f), false)
                .SetEase(Ease.Linear)
                .OnComplete(() => PaintRecursive(path, index + 1, finalAction));
        }
        else
        {
            finalAction?.Invoke();
            RootNode.RigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;
            RootNode.RigidBody2D.gravityScale = 0f;
            RootNode.RigidBody2D.velocity = Vector2.zero;
            foreach (FurChildNode n in RootNode.ChildrenNodes)
            {
                n.Rigidbody2D.velocity = Vector2.zero;
                n.Rigidbody2D.gravityScale = 0f;
                n.Rigidbody2D.constraints = RigidbodyConstraints2D.FreezeAll;
            }

            RootNode.ChildrenNodes.ForEach(n => { n.SpriteRenderers.ForEach(r => r.DOFade(0f, 1f).SetEase(Ease.OutSine)); });
        }
    }
}
