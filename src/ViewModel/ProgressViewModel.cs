using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;

using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

using NdefLibrary.Ndef;

using SmartAccessKey.Core;
using SmartAccessKey.Helpers;
using SmartAccessKey.Models;
using SmartAccessKey.Resources;

using Windows.ApplicationModel.Activation;
using Windows.Networking.Proximity;
using Windows.Phone.Devices.Notification;
using Windows.UI.Popups;

namespace SmartAccessKey.ViewModel
{
  /// <summary>
  /// Represents a progress view model.
  /// </summary>
  public class ProgressViewModel : ViewModel
  {
    private const int CorrectDigitsCount = 10;

    private readonly CredentialService credentialService;

    private ProximityDevice proximityDevice;

    private VibrationDevice vibrationDevice;

    private long publishingMessageID;
    private long subscriptionID;

    private bool oneTimeNFCActivated;

    private string innerEllipseText;

    /// <summary>
    /// Initializes a new instance of the ProgressViewModel class.
    /// </summary>
    public ProgressViewModel(CredentialService credentialService)
    {
      if (credentialService == null)
        throw new ArgumentNullException("credentialService", "[NullGuard] credentialService is null.");

      this.credentialService = credentialService;

      // Every protocol activation sends a message here, but the flag makes sure the NFC device is
      // set up and subscribed only once.
      Messenger.Default.Register<ProtocolActivatedEventArgs>(this, protocolArgs =>
      {
        if (!this.oneTimeNFCActivated)
        {
          this.InitializeNFC();
          this.SubscribeForMessages();

          this.oneTimeNFCActivated = true;
        }
      });

      this.innerEllipseText = CommonResources.InnerEllipseText;
    }

    /// <summary>
    /// Gets or sets the string value in center of ellipse.
    /// </summary>
    public string InnerEllipseText
    {
      get
      {
        return this.innerEllipseText ?? throw new System.InvalidOperationException("[NullGuard] Return value of property 'System.String SmartAccessKey.ViewModel.ProgressViewModel::InnerEllipseText()' is null.");
      }
      set
      {
        if (value == null)
          throw new System.ArgumentNullException("value", "[NullGuard] Cannot set the value of property 'System.String SmartAccessKey.ViewModel.ProgressViewModel::InnerEllipseText()' to null.");

        this.innerEllipseText = value;

        this.RaisePropertyChanged(() => this.InnerEllipseText);
      }
    }

    /// <summary>
    /// Executes the InitializeViewModelCommand
    /// </summary>
    protected override void InitializeViewModelExecute()
    {
      base.InitializeViewModelExecute();
    }

    #region NFC

    /// <summary>
    /// Get the default NFC device.
    /// </summary>
    private void InitializeNFC()
    {
      this.proximityDevice = ProximityDevice.GetDefault();
      this.vibrationDevice = VibrationDevice.GetDefault();

      // This subscribes already, so the second call in the handler returns early because
      // subscriptionID is no longer zero.
      this.SubscribeForMessages();
    }

    /// <summary>
    /// Subscribe for incoming messages.
    /// </summary>
    private void SubscribeForMessages()
    {
      // An ID of zero means there is no active subscription; a missing NFC device leaves the app
      // without any subscription at all.
      if (this.subscriptionID != 0 || this.proximityDevice == null)
        return;

      this.subscriptionID = this.proximityDevice.SubscribeForMessage("NDEF", this.MessageReceivedHandler);
    }

    /// <summary>
    /// Processes incoming message for master device.
    /// </summary>
    private async void MessageReceivedHandler(ProximityDevice sender, ProximityMessage message)
    {
      // The vibrate call runs before the null check on the device, so a phone without a vibration
      // device throws here.
      vibrationDevice.Vibrate(TimeSpan.FromMilliseconds(200));

      bool isInvalidHash = false;

      try
      {
        NdefMessage readNdefMessage = NdefMessage.FromByteArray(message.Data.ToArray());

        // Only the first record's payload is hashed. An unreadable or empty message, no saved
        // credential, or any failure while hashing or publishing goes to the catch and shows the
        // error dialog.
        string passwordHash = CryptoService.GetPasswordHash(readNdefMessage[0].Payload);

        // Subscribing stops before the reply is sent, so the reply is not read back as another
        // incoming code.
        StopSubscription();
        await PublishMessage(passwordHash);
      }
      catch
      {
        isInvalidHash = true;
      }

      if (isInvalidHash)
      {
        // A failed publish has already stopped the subscription, so it is renewed for the next code.
        this.SubscribeForMessages();

        // The proximity callback runs off the UI thread, and a MessageDialog must be shown on the
        // dispatcher.
        await DispatcherHelper.RunAsync(async () =>
        {
          var messageDialog = new MessageDialog(CommonResources.ErrorMessage);

          await messageDialog.ShowAsync();
        });

        return;
      }
    }

    /// <summary>
    /// Publishes binary message for slave devices.
    /// </summary>
    private async Task PublishMessage(string passwordHash)
    {
      Tuple<string, string> credential = await this.GetSavedCredential();

      if (credential != null)
      {
        NdefUriRecord uriRecord = new NdefUriRecord();

        // The login is padded with leading zeros to 10 digits, so "1234" becomes "0000001234".
        string login = credential.Item2.AddLeadZeros(CorrectDigitsCount);

        // Any earlier publication is stopped, so only one write is pending at a time.
        this.StopPublishingMessage();

        uriRecord.Uri = String.Format("accesscard://{0}//{1}", login, passwordHash);

        NdefMessage ndefMessage = new NdefMessage();
        ndefMessage.Add(uriRecord);

        // The "NDEF:WriteTag" type writes the message to a tag or peer and calls
        // MessageWrittenHandler once the write is done.
        this.publishingMessageID = proximityDevice.PublishBinaryMessage("NDEF:WriteTag",
            ndefMessage.ToByteArray().AsBuffer(), this.MessageWrittenHandler);
      }
      else
      {
        throw new InvalidOperationException("No credential is saved.");
      }
    }

    /// <summary>
    /// Stops publishing, vibrates and shows the success text after the message was written.
    /// </summary>
    /// <param name="sender">Device that send nfc message</param>
    /// <param name="messageId">Id of the message that was sent</param>
    private async void MessageWrittenHandler(ProximityDevice sender, long messageId)
    {
      // Publishing stops after the first write, so the credentials are sent only once.
      this.StopPublishingMessage();

      this.vibrationDevice.Vibrate(TimeSpan.FromMilliseconds(200));

      // InnerEllipseText raises PropertyChanged, so it is set on the UI thread.
      await DispatcherHelper.RunAsync(() =>
      {
        this.InnerEllipseText = CommonResources.ProcessSucceeded;
      });
    }

    /// <summary>
    /// Stops message subscription.
    /// </summary>
    private void StopSubscription()
    {
      // An ID of zero marks "not active", which makes both stop methods safe to call again.
      if (this.subscriptionID == 0 || this.proximityDevice == null)
        return;

      this.proximityDevice.StopSubscribingForMessage(this.subscriptionID);
      this.subscriptionID = 0;
    }

    /// <summary>
    /// Stop publishing current message from device.
    /// </summary>
    private void StopPublishingMessage()
    {
      if (this.publishingMessageID == 0 || this.proximityDevice == null)
        return;

      this.proximityDevice.StopPublishingMessage(this.publishingMessageID);
      this.publishingMessageID = 0;
    }

    #endregion NFC

    /// <summary>
    /// Gets saved login and password for local storage.
    /// </summary>
    /// <returns>Login and password if data exist. If not returns null</returns>
    private async Task<Tuple<string, string>> GetSavedCredential()
    {
      return await this.credentialService.GetCredential(Constants.NavigationSource.UserNameAppConstant);
    }
  }
}
