namespace PrinterDriverORIGIN.Queries
{
    /// <summary>
    /// GraphQL query texts for printers; each reply is read into the matching model of
    /// Models/PrinterModel.cs, so the selected fields stay in step with it.
    /// </summary>
    class PrintersQuery
    {
        /// <summary>
        /// Reads into PrintersData. updatedAt, firmwareVersion, ip, status, temperature and tray are
        /// required by OriginPrinterModel, so they are always selected.
        /// </summary>
        public const string getPrinters = @"
                query Printers($ids: [ID!]!) {
                    printers(ids: $ids) {
                      id
                      updatedAt
                      firmwareVersion
                      ip
                      name
                      status
                      temperature
                      activePrint {
                        jobId
                        printId
                        name
                        progress
                        timeRemaining
                        timeElapsedMs
                      }
                      config {
                        format
                      }
                      tray {
                        name
                        width
                        length
                      }
                      printerType {
                        printerType
                      }
                      segment
                    }
                  }
                ";

        /// <summary>
        /// Reads into PrintersSlimData: the status of several printers in one request.
        /// </summary>
        public const string getPrintersStatuses = @"
                query PrintersStatuses($ids: [ID!]!) {
                    printers(ids: $ids) {
                      id
                      updatedAt
                      status
                    }
                  }
                ";

        /// <summary>
        /// Reads into PrintersUpdateTimeData: only the time the printer last reported.
        /// </summary>
        public const string getPrinterUpdateTime = @"
                query PrinterUpdateTime($id: ID!) {
                    printer(id: $id) {
                      updatedAt
                    }
                  }
                ";

        /// <summary>
        /// Reads into OriginPrinterHistory: the prints made on one printer, newest first, at most
        /// first of them.
        /// </summary>
        public const string getPrinterHistory = @"
                query MyPrints($printerId: ID!, $first: Int) {
                    myPrints(printerId: $printerId, first: $first) {
                      totalCount
                      edges {
                        node {
                          id
                          name
                          startTime
                          endTime
                          numDataSlices
                          printTimeMinutes
                          error {
                            message
                          }
                          job {
                            id
                            material {
                              id
                              name
                            }
                            model {
                              id
                              name
                              thumbnailUrl
                              volume
                              owner {
                                name
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                ";
    }
}
