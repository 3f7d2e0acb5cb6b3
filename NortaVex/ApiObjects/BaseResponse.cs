/*
 * The fields shared by every reply: the service's StatusInfo, plus the HTTP status code and the
 * transport exception that ProcessResponse copies onto it.
 */
using System;
using System.Net;

namespace NortaVex.ApiObjects
{
    public class BaseResponse
    {
        public Exception ErrorException { get; set; }
        public HttpStatusCode RequestStatusCode { get; set; }

        public StatusInfo Status { get; set; }

        public BaseResponse()
        {
            Status = new StatusInfo();
        }
    }
}
