namespace Types {
    /// <summary>
    /// Indices in the UI TMP sprite asset.
    /// </summary>
    public enum AllUISprite {
        StarSilver,
        TutorialLogo,
        SingleLogo,
        CampaignLogo,
        TestLoago
    }
}
