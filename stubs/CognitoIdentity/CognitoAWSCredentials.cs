// Plain stand-in of the sign-in service's CognitoAWSCredentials (the AWSSDK.CognitoIdentity
// package is not served here). It hands the S3 client anonymous credentials, so requests go
// unsigned to whatever endpoint the SDK is pointed at (AWS_ENDPOINT_URL).
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AnonymousAWSCredentials
    {
        public string IdentityPoolId { get; private set; }

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
        }
    }
}
