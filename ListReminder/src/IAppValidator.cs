/*
 * Two contracts: one exposes a registry key name and an activation checksum, the other checks and
 * performs serial activation.
 */
namespace mcdb
{
    // アプリ側の検証設定 (AppValidator が実装する)
    public interface IAppValidator
    {
        string RegistryKey { get; }
        int ActivationVerificationSum { get; }
    }

    // ライセンス認証の処理 (ActivationManager が実装する)
    public interface IActivationManager
    {
        bool IsActivated();
        bool Activate(string serialNumber);
    }
}
