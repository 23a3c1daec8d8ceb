/*
 * Runs a two-stage trigger hand-off. When Chicken is unset, the first object tagged Shaver is
 * captured, parented to this object and tweened onto it. A later ToiletFur contact then moves the
 * capture to ChickenFinalPosition, mirrors it, moves it under HappyLogic, shows its localized
 * dialogue and calls FinishKind. _chickHelped limits the second stage to one run.
 */
using DG.Tweening;
using UnityEngine;

public class KindLiftLogic : MonoBehaviour
{
    public Transform ChickenFinalPosition;
    public Transform Chicken;
    public FurRootNode FurRootNode;
    public HappyLogic HappyLogic;

    private TextMesh _chickDialogueTextMesh;
    private bool _chickHelped;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Shaver" && Chicken == null)
        {
            Chicken = col.transform;
            Chicken.parent = transform;
            Chicken.DOMove(transform.position, 0.5f).SetEase(Ease.InSine).OnComplete(() =>
            {
                Chicken.transform.position = transform.position;
                Chicken.parent = transform;
                // The dialogue mesh is found only here, so the second stage depends on this
                // capture tween having completed.
                _chickDialogueTextMesh = Chicken.GetComponentInChildren<TextMesh>(true);
            });
        }
        else if (col.tag == "ToiletFur" && Chicken != null)
        {
            if (!_chickHelped)
            {
                _chickHelped = true;
                Chicken.DOMove(ChickenFinalPosition.position, 0.5f).SetEase(Ease.InSine).OnComplete(() =>
                {
                    Chicken.transform.position = ChickenFinalPosition.position;
                    // Negating the x scale mirrors the chicken horizontally; for example, 1
                    // becomes -1.
                    Chicken.transform.localScale = new Vector3(-Chicken.transform.localScale.x,
                                                                          Chicken.transform.localScale.y,
                                                                          Chicken.transform.localScale.z);
                    Chicken.parent = HappyLogic.transform;
                    _chickDialogueTextMesh.transform.parent.parent.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).SetEase(Ease.InSine);
                    // Both the font and its material are switched to the current language's entry,
                    // since a TextMesh draws with its renderer's material.
                    _chickDialogueTextMesh.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage];
                    var meshRenderer = _chickDialogueTextMesh.GetComponentInChildren<MeshRenderer>();
                    meshRenderer.material = GameplayManager.Instance.LanguageFontMap[AutoLocalization.SingletonScriptableObject<AutoLocalization.LocalizationData>.Entity.CurrentLanguage].material;
                    // Shows dialogue index 0 of the current level, then finishes the kind stage
                    // and requests a sharing screenshot.
                    _chickDialogueTextMesh.text = GameConstant.GetLevelDialogue(GameplayManager.Instance.CurrentGameLevel.LevelId, 0);
                    HappyLogic.FinishKind();
                    GameplayManager.Instance.CaptureSharingSreenShoot(0.8f);
                });
            }

        }

    }
}
