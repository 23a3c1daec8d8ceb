/*
 * Shows the current level's first dialogue line in a speech bubble, localized, with matching audio
 * and a screenshot. Awake clears the text. Each PlayDialogue method first tweens the bubble's
 * scale, mirrored to -1 on x in the first and grown to 1.1 in the second. Only when that tween
 * completes does it fill in the text.
 */
using DG.Tweening;
using UnityEngine;

public class ProcrastinationLogic : MonoBehaviour {
    
    public Transform DialogueTransform;

    public TextMesh DialogueTextMesh;

    void Awake()
    {
        DialogueTextMesh.text = string.Empty;
    }

    public void PlayDialogue1()
    {
        DialogueTransform.DOScale(new Vector3(-1.0f, 1.0f, 1.0f), 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            DialogueTextMesh.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.LocalizationData.Entity.CurrentLanguage];
            // The renderer's material is set to the font's material, so the glyphs come from that
            // language's font texture.
            MeshRenderer meshRenderer = DialogueTextMesh.GetComponentInChildren<MeshRenderer>();
            meshRenderer.material = GameplayManager.Instance.LanguageFontMap[AutoLocalization.LocalizationData.Entity.CurrentLanguage].material;
            DialogueTextMesh.text = GameConstant.GetLevelDialogue(GameplayManager.Instance.CurrentGameLevel.LevelId, 0);
            // Shorter lines get larger type, clamped to 14..20: 5 characters give 22, which is
            // clamped to 20; 10 give 17; 20 give 7, which is raised to 14.
            DialogueTextMesh.fontSize = Mathf.Clamp(27 - DialogueTextMesh.text.Length, 14, 20);
            AudioManager.Instance.PlayDialogue(GameConstant.GetLevelDialogueAudioClip(GameplayManager.Instance.CurrentGameLevel.LevelId, 0));
            GameplayManager.Instance.CaptureSharingSreenShoot(0.5f);
        });
    }

    public void PlayDialogue2()
    {
        DialogueTransform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            DialogueTextMesh.font = GameplayManager.Instance.LanguageFontMap[AutoLocalization.LocalizationData.Entity.CurrentLanguage];
            MeshRenderer meshRenderer = DialogueTextMesh.GetComponentInChildren<MeshRenderer>();
            meshRenderer.material = GameplayManager.Instance.LanguageFontMap[AutoLocalization.LocalizationData.Entity.CurrentLanguage].material;
            // Line 0 of the current level: 201 says its one line through PlayDialogue1, 205 through this.
            DialogueTextMesh.text = GameConstant.GetLevelDialogue(GameplayManager.Instance.CurrentGameLevel.LevelId, 0);
            // The same length rule as the first dialogue.
            DialogueTextMesh.fontSize = Mathf.Clamp(27 - DialogueTextMesh.text.Length, 14, 20);
            AudioManager.Instance.PlayDialogue(GameConstant.GetLevelDialogueAudioClip(GameplayManager.Instance.CurrentGameLevel.LevelId, 0));
            GameplayManager.Instance.CaptureSharingSreenShoot(0.5f);
        });
    }
}
