/*
 * Declares a WCF REST contract in which every operation is a JSON GET endpoint that reads state
 * and returns a typed result object. Path segments in braces bind to the string parameter of the
 * same name, so any conversion of counts, dates or ids happens in the implementing service. Two
 * wildcard operations come last and receive requests that no specific template matches.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace NeoApiHelper.API1 {
  [ServiceContract]
  public interface INeoApi_V1 {
    /// <summary>
    /// Bare body style serializes the returned object directly as the JSON body, without a wrapper
    /// element named after the operation.
    /// </summary>
    [OperationContract]
    [WebGet(UriTemplate = @"neo", BodyStyle=WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
    Api1_T_NeoInfo GetNeo();

    [OperationContract]
    [WebGet(UriTemplate = @"status", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
    Api1_T_NeoStatus GetStatus();

    [OperationContract]
    [WebGet(UriTemplate = @"currentJob", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
    Api1_T_BuildStatus GetCurrentJob();

    /// <summary>
    /// WCF binds UriTemplate path variables only to string parameters, so maxJobCount arrives as
    /// text. For example, "jobQueue/10" yields "10".
    /// </summary>
    [OperationContract]
    [WebGet(UriTemplate = @"jobQueue/{maxJobCount}", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
    Api1_T_JobList GetJobQueue(String maxJobCount);

    [OperationContract]
    [WebGet(UriTemplate = @"jobList/{maxJobCount}", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
    Api1_T_JobList GetJobList(String maxJobCount);

    [OperationContract]
    [WebGet(UriTemplate = @"historyInfo", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
    Api1_T_HistoryInfo GetHistoryInfo();

    /// <summary>
    /// The date segment is passed through unparsed, so its expected format is set by the
    /// implementation.
    /// </summary>
    [OperationContract]
    [WebGet(UriTemplate = @"historyRecent/{date}", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
    Api1_T_JobList GetHistoryRecentJobs(String date);

    [OperationContract]
    [WebGet(UriTemplate = @"historyMonth/{date}", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
    Api1_T_JobList GetHistoryMonthJobs(String date);

    [OperationContract]
    [WebGet(UriTemplate = @"historyJob/{jobId}", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
    Api1_T_SingleJob GetHistoryJob(String jobId);

    /// <summary>
    /// The "*" template catches any GET path not matched by a more specific template above, so
    /// unknown routes return an error result instead of a bare 404.
    /// </summary>
    [OperationContract]
    [WebGet(UriTemplate = @"*", ResponseFormat = WebMessageFormat.Json)]
    Api1_Result ErrorForGet();    
  
    /// <summary>
    /// WebInvoke with no Method defaults to POST. Since the contract defines no other POST
    /// operation, every POST path lands here.
    /// </summary>
    [OperationContract]
    [WebInvoke(UriTemplate = @"*", ResponseFormat = WebMessageFormat.Json)]
    Api1_Result ErrorForPost();
  }
}
