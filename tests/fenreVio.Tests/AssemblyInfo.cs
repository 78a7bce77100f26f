using Xunit;

// Log, the S3 bucket path and Polly's clock are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
